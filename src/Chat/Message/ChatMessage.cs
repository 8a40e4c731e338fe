namespace Chat.Message
{
	/// <summary>
	/// A chat message as ChatMessageConverter reads it; stamp is the server's time in ms, channel
	/// global or clan (ChatService.CHAT_CHANNEL_*).
	/// </summary>
	public class ChatMessage
	{
		public long? stamp;
		public int? userId;
		public string userName;
		public string message;
		public int? clanId;
		public string clanName;
		public int? level;
		public int? channel;
	}
}
