/*
 * Exercises the client's network layer against the server: loading the player and catalogue, the
 * chat calls of ChatService, the JSON converters and two helpers. The constructor starts the host
 * and installs an empty Query, so tests that need the player call Load themselves. Each request is
 * asynchronous. Its callbacks set locals, and Host.Until runs frames until they change. Post
 * returns the stamp the server gave a message; ListChatMessages takes that stamp as its starting
 * point.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Chat;
using Chat.Message;
using Newtonsoft.Json.Linq;
using Tanks;
using UnityEngine;
using Xunit;

// Each test starts the server stand-in on a free loopback port with a fresh state from its seed
// and points the client at it; the replies arrive while Host.Until runs the frame loop.
public class ClientServerTests : GameTest
{
	public ClientServerTests()
	{
		Start();
		Query.instance = new Query();
	}

	private static JObject SeedPlayer()
	{
		// Reads the player's user from the seed itself, so the assertions compare against the seed
		// rather than copied numbers.
		return (JObject)JObject.Parse(Seed())["player"]["user"];
	}

	private static string Post(int channel, string text)
	{
		string stamp = null;
		// The server's reply data is the message's stamp; stamp stays null until it arrives.
		ChatService.Instance.PostChatMessage(channel, text, delegate(RequestResult result, string data) { stamp = data; });
		Assert.True(Host.Until(() => stamp != null));
		return stamp;
	}

	[Fact]
	public void StartUpLoadsThePlayerAndTheCatalogue()
	{
		int moneyNotices = 0;
		Action onMoney = delegate { moneyNotices++; };
		// onMoneyChanged is static. The handler is removed in finally so it cannot keep counting
		// in a later test, even if Load throws.
		Query.onMoneyChanged += onMoney;
		try
		{
			Load(Query.instance);
		}
		finally
		{
			Query.onMoneyChanged -= onMoney;
		}

		JObject seed = SeedPlayer();
		User user = Query.instance.CurrentUser;
		Assert.True(Query.instance.ClientLoaded);
		Assert.True(Query.instance.UserLoaded);
		Assert.Equal((string)seed["name"], user.name);
		Assert.Equal((int)seed["level"], user.level);
		Assert.Equal((int)seed["money"], user.money);
		Assert.Equal((int)seed["gold"], user.gold);
		// Loading the player raises the money notice exactly once.
		Assert.Equal(1, moneyNotices);
		Assert.Equal("Tiger", Query.instance.Units.Single(u => u.id == 2).unit.name);
		Assert.Equal("Ivanov", Query.instance.Units.Single(u => u.id == 1).crew.name);
		Assert.Equal(5, (int)Settings.Get<JSONObject>(Def.PVPDailyCount).n);
		Assert.Equal("Steel Wolves", Query.instance.clan.name);
		// A user quest refers to the same quest object that the catalogue holds, not to a copy.
		Assert.Same(Query.instance.quests.Single(q => q.id == 1), Query.instance.userQuests.Single(q => q.id == 1).quest);
	}

	[Fact]
	public void GetServerTimeGivesTheServersClock()
	{
		string time = null;
		ChatService.Instance.GetServerTime(delegate(string value, string data) { time = value; });

		Assert.True(Host.Until(() => time != null));
		// The reply is Unix milliseconds and must lie within five seconds of the local clock.
		Assert.InRange(long.Parse(time), DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 5000, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 5000);
	}

	[Fact]
	public void PostedMessagesAreListedAfterTheStampAskedFor()
	{
		long first = long.Parse(Post(ChatService.CHAT_CHANNEL_GLOBAL, "hello"));
		Post(ChatService.CHAT_CHANNEL_CLAN, "to the clan");

		int completes = 0;
		ChatMessage[] received = null;
		// Only messages stamped after the given stamp are returned.
		ChatService.Instance.ListChatMessages(first, delegate { completes++; }, delegate(ChatMessage[] messages) { received = messages; });
		Assert.True(Host.Until(() => completes == 1));

		// The global message carries the given stamp itself, so only the clan message comes back,
		// with a later stamp.
		ChatMessage message = Assert.Single(received);
		Assert.Equal("to the clan", message.message);
		Assert.Equal(ChatService.CHAT_CHANNEL_CLAN, message.channel);
		Assert.Equal("Commander", message.userName);
		Assert.Equal(1001, message.userId);
		Assert.Equal(7, message.clanId);
		Assert.Equal("Steel Wolves", message.clanName);
		Assert.True(message.stamp > first);
	}

	[Fact]
	public void ListingWithNothingNewCompletesWithoutMessages()
	{
		long stamp = long.Parse(Post(ChatService.CHAT_CHANNEL_GLOBAL, "hello"));

		int completes = 0;
		bool received = false;
		ChatService.Instance.ListChatMessages(stamp, delegate { completes++; }, delegate { received = true; });
		Assert.True(Host.Until(() => completes == 1));
		// Two extra frames give a late messages callback time to arrive.
		Host.Frames(2);

		Assert.False(received);
	}

	[Fact]
	public void AnErrorKeyReachesOnError()
	{
		RequestResult error = null;
		bool completed = false;
		// Text of only spaces is refused with an error key, and the success callback is not
		// called.
		ChatService.Instance.PostChatMessage(ChatService.CHAT_CHANNEL_GLOBAL, "   ", delegate { completed = true; }, delegate(RequestResult result) { error = result; });

		Assert.True(Host.Until(() => error != null));
		Assert.Equal("ERRMESSAGE", error.ErrorKey);
		Assert.False(completed);
	}

	[Fact]
	public void AnUnreachableServerReachesOnFail()
	{
		// Binding to port 0 gets a free port; stopping the listener leaves nothing listening
		// there, so connecting fails.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		NetworkHelper.serverUrl = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
		closed.Stop();

		string failure = null;
		RequestResult error = null;
		ChatService.Instance.GetServerTime(null, delegate(RequestResult result) { error = result; }, delegate(string message) { failure = message; });

		// A failed connection reaches the failure callback with a message, and the error callback
		// is not called.
		Assert.True(Host.Until(() => failure != null));
		Assert.Null(error);
	}

	[Fact]
	public void ConvertersReadTheShortKeys()
	{
		ChatMessage[] messages = JsonHelper.JsonTo<ChatMessage[]>("[{\"s\":1700000000123,\"u\":5,\"n\":\"Ann\",\"m\":\"hi\",\"l\":3,\"c\":0}]");
		UserProfile profile = JsonHelper.JsonTo<UserProfile>("{\"i\":9,\"n\":\"Bob\",\"l\":4,\"cp\":1,\"cl\":{\"i\":7,\"n\":\"Steel Wolves\",\"l\":3,\"p\":12,\"t\":50.5}}");

		Assert.Equal(1700000000123L, messages[0].stamp);
		Assert.Equal("Ann", messages[0].userName);
		// A "c" of 0 reads as no clan.
		Assert.Null(messages[0].clanId);
		Assert.Equal(9, profile.id);
		// A profile without stats gets an empty list.
		Assert.Empty(profile.stats);
		Assert.Equal(12, profile.clan.places);
		Assert.Equal(50.5, profile.clan.treasury);
	}

	[Fact]
	public void AStampIsOfANewDayOnlyBeforeTodaysServerDate()
	{
		Load(Query.instance);
		double now = Query.LocalTimeToServer(Query.GetTimeNow());

		Assert.False(Tanks.Utility.TimeUtility.IsNewDay(now));
		// 86400000 ms is one day, so a stamp from a day ago counts as a new day while the current
		// one does not.
		Assert.True(Tanks.Utility.TimeUtility.IsNewDay(now - 86400000d));
	}

	[Fact]
	public void ThePlayerTagIsTheIdInBase36()
	{
		// In base 36, 1295 = 35·36 + 35 gives "ZZ", and 1001 = 27·36 + 29 gives "RT".
		Assert.Equal("ZZ", TriHex.GetCode(1295));
		Assert.Equal("RT", TriHex.GetCode(1001));
	}
}
