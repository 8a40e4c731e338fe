// Stand-in for the game server's logic: the state in memory and the methods the client calls, each answering from the request and the state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Game
	{
		public const int CHANNEL_GLOBAL = 0;
		public const int CHANNEL_CLAN = 1;

		private readonly JObject catalogue;
		private readonly JObject player;
		private readonly List<JObject> chat = new List<JObject>();
		private readonly Dictionary<string, Func<JObject, Reply>> methods;
		private long lastStamp;

		public class Reply
		{
			public string ErrorKey;
			public string Data;

			public static Reply Ok(object data)
			{
				return new Reply { ErrorKey = "OK", Data = data as string ?? JsonConvert.SerializeObject(data) };
			}

			public static Reply Error(string key)
			{
				return new Reply { ErrorKey = key };
			}
		}

		/// <summary>Times in the seed are relative to the start: a building's "seconds" of construction left, an action's or event's "hours" to run, the last arena battle's "battleMinutes", the last daily bonus's "bonusHours" and a battle log's "hours" ago.</summary>
		public Game(string seedJson)
		{
			JObject seed = JObject.Parse(seedJson);
			catalogue = (JObject)seed["catalogue"];
			player = (JObject)seed["player"];
			opponents = (JArray)seed["opponents"] ?? new JArray();
			long now = Now();
			foreach (JObject b in player["buildings"])
			{
				long seconds = (long)b["seconds"];
				b["endTime"] = seconds > 0 ? now + seconds * 1000 : 0;
				b["collectTime"] = now;
			}
			foreach (JObject a in player["actions"])
			{
				a["startTime"] = now;
				a["endTime"] = now + (long)((double)a["hours"] * 3600000);
			}
			foreach (JObject e in player["events"])
			{
				e["endTime"] = now + (long)((double)e["hours"] * 3600000);
			}
			player["user"]["battleTime"] = now - (long)player["user"]["battleMinutes"] * 60000;
			player["user"]["bonusTime"] = now - (long)player["user"]["bonusHours"] * 3600000;
			foreach (JObject l in player["arena"]["logs"])
			{
				l["time"] = now - (long)((double)l["hours"] * 3600000);
			}
			// Every method of the form Reply Name(JObject request), in any part of this class, answers the client's method of that name.
			methods = new Dictionary<string, Func<JObject, Reply>>();
			foreach (System.Reflection.MethodInfo m in GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
			{
				System.Reflection.ParameterInfo[] parameters = m.GetParameters();
				if (m.ReturnType == typeof(Reply) && parameters.Length == 1 && parameters[0].ParameterType == typeof(JObject))
				{
					methods[m.Name] = (Func<JObject, Reply>)Delegate.CreateDelegate(typeof(Func<JObject, Reply>), this, m);
				}
			}
		}

		private readonly Random random = new Random();

		/// <summary>Whether a time stamp (ms) falls on an earlier day than today, by the server's clock.</summary>
		private static bool IsNewDay(double stamp)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds((long)stamp).UtcDateTime.Date < DateTime.UtcNow.Date;
		}

		private JObject User
		{
			get { return (JObject)player["user"]; }
		}

		/// <summary>A number from the catalogue's settings.</summary>
		private double Setting(string key)
		{
			return (double)catalogue["settings"][key];
		}

		/// <summary>The object of the list whose key has the value (the client sends numbers as text).</summary>
		private static JObject Find(JToken list, string key, JToken value)
		{
			string text = (string)value;
			return (JObject)list.FirstOrDefault(o => (string)o[key] == text);
		}

		private JObject Tank(int id)
		{
			return Find(catalogue["tanks"], "id", id);
		}

		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public Reply Call(string method, string body)
		{
			Func<JObject, Reply> handler;
			if (!methods.TryGetValue(method, out handler))
			{
				return Reply.Error("ERRMETHOD");
			}
			JObject request;
			try
			{
				request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
			}
			catch (JsonReaderException)
			{
				return Reply.Error("ERRREQUEST");
			}
			lock (this)
			{
				return handler(request);
			}
		}

		/// <summary>The catalogue and the settings, with the server's time to set the client's clock by.</summary>
		private Reply LoadClient(JObject request)
		{
			JObject data = (JObject)catalogue.DeepClone();
			data["time"] = Now();
			return Reply.Ok(data);
		}

		/// <summary>The player and what they own; offers and events that have ended are left out. The day's first load pays the
		/// day's bonus of the week ("day" the days paid before) and brings the week ("bonuses"); later loads that day bring none.</summary>
		private Reply LoadUser(JObject request)
		{
			long now = Now();
			JObject user = User;
			int day = (int)user["bonusDay"];
			bool bonus = IsNewDay((double)user["bonusTime"]);
			if (bonus)
			{
				JToken today = catalogue["dailyBonuses"][day % 7];
				if ((int)today["type"] == 1)
				{
					user["gold"] = (int)user["gold"] + (int)today["num"];
				}
				else
				{
					Earn((int)today["num"]);
				}
				user["bonusDay"] = day + 1;
				user["bonusTime"] = now;
			}
			JObject data = (JObject)player.DeepClone();
			data["actions"] = new JArray(player["actions"].Where(a => (long)a["startTime"] <= now && (long)a["endTime"] > now));
			data["events"] = new JArray(player["events"].Where(e => (long)e["endTime"] > now));
			data["bonuses"] = bonus ? catalogue["dailyBonuses"].DeepClone() : new JArray();
			data["day"] = day;
			return Reply.Ok(data);
		}

		private Reply GetServerTime(JObject request)
		{
			return Reply.Ok(Now().ToString());
		}

		/// <summary>"t" the channel, "s" the text. The clan channel is the poster's clan; the reply is the message's stamp.</summary>
		private Reply PostChatMessage(JObject request)
		{
			int channel;
			if (!int.TryParse((string)request["t"], out channel) || (channel != CHANNEL_GLOBAL && channel != CHANNEL_CLAN))
			{
				return Reply.Error("ERRCHANNEL");
			}
			string text = ((string)request["s"] ?? string.Empty).Trim();
			if (text.Length == 0)
			{
				return Reply.Error("ERRMESSAGE");
			}
			JObject user = User;
			int clanId = (int)user["clan_id"];
			if (channel == CHANNEL_CLAN && clanId == 0)
			{
				return Reply.Error("ERRCLAN");
			}
			// Stamps are kept distinct so that "after this stamp" never drops a message.
			lastStamp = Math.Max(Now(), lastStamp + 1);
			JObject message = new JObject
			{
				{ "s", lastStamp },
				{ "u", user["id"] },
				{ "n", user["name"] },
				{ "m", text },
				{ "l", user["level"] },
				{ "c", channel },
			};
			if (clanId != 0)
			{
				message["ci"] = clanId;
				message["cn"] = player["clan"]["n"];
			}
			chat.Add(message);
			return Reply.Ok(lastStamp.ToString());
		}

		/// <summary>"s" a stamp: the messages after it that the player may read, the global channel and their clan's, oldest first.</summary>
		private Reply ListChatMessages(JObject request)
		{
			long since;
			if (!long.TryParse((string)request["s"], out since))
			{
				return Reply.Error("ERRREQUEST");
			}
			int clanId = (int)player["user"]["clan_id"];
			JArray messages = new JArray(chat.Where(m => (long)m["s"] > since
				&& ((int)m["c"] == CHANNEL_GLOBAL || (clanId != 0 && (int?)m["ci"] == clanId))));
			return Reply.Ok(messages);
		}
	}
}
