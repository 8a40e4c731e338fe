using System;
using System.Collections.Generic;
using System.Linq;
using Chat;
using Chat.Message;

/// <summary>
/// The chat's history by channel, read from the server through ChatService. A channel is named by
/// text: the global one by GetGlobalChannel() without its leading '#', a clan's by the clan's id.
/// </summary>
public class ChatManager
{
	private static ChatManager instance;

	public static ChatManager Instance
	{
		get
		{
			return instance ?? (instance = new ChatManager());
		}
	}

	public readonly Dictionary<string, List<ChatMessage>> history = new Dictionary<string, List<ChatMessage>>();

	private long lastStamp;

	private bool connected;

	public static string GetGlobalChannel()
	{
		return "#" + ChatService.CHAT_CHANNEL_GLOBAL;
	}

	/// <summary>
	/// True from a successful read until a read fails.
	/// </summary>
	public bool IsConnected()
	{
		return connected;
	}

	/// <summary>
	/// Reads the messages posted since the last read into the history; onReceived gets the new ones
	/// of the given channels, if any.
	/// </summary>
	public void GetChatHistory(string[] channels, Action<ChatMessage[]> onReceived, Action<RequestResult> onError, Action<string> onFail)
	{
		ChatService.Instance.ListChatMessages(lastStamp, delegate
		{
			connected = true;
		}, delegate(ChatMessage[] messages)
		{
			foreach (ChatMessage message in messages)
			{
				string channel = ChannelOf(message);
				if (!history.ContainsKey(channel))
				{
					history[channel] = new List<ChatMessage>();
				}
				history[channel].Add(message);
				lastStamp = Math.Max(lastStamp, message.stamp.GetValueOrDefault());
			}
			ChatMessage[] received = messages.Where(m => channels.Contains(ChannelOf(m))).ToArray();
			if (received.Length > 0 && onReceived != null)
			{
				onReceived(received);
			}
		}, delegate(RequestResult result)
		{
			connected = false;
			if (onError != null)
			{
				onError(result);
			}
		}, delegate(string error)
		{
			connected = false;
			if (onFail != null)
			{
				onFail(error);
			}
		});
	}

	private static string ChannelOf(ChatMessage message)
	{
		return message.channel == ChatService.CHAT_CHANNEL_CLAN ? string.Empty + message.clanId : GetGlobalChannel().Remove(0, 1);
	}
}
