/*
 * Wraps three chat requests: fetching the server time, listing messages since a timestamp, and
 * posting a message to a channel. Each one serializes its arguments as a JSON dictionary with
 * single-letter keys and passes it to NetworkHelper. For server time and posting, the reply goes
 * straight to the caller's callbacks; message listing filters it first.
 */
using System;
using System.Collections.Generic;
using Chat.Message;

namespace Chat
{
    public class ChatService : AbstractService
    {
        /// <summary>
        /// Has no initializer, so it holds the default 0, while the clan channel is 1.
        /// </summary>
        public static readonly int CHAT_CHANNEL_GLOBAL;
        public static readonly int CHAT_CHANNEL_CLAN = 1;

        private static ChatService instance;

        public static ChatService Instance
        {
            get
            {
                return instance ?? (instance = new ChatService());
            }
        }

        protected ChatService()
        {
        }

        public void GetServerTime(Action<string, string> onComplete = null, Action<RequestResult> onError = null, Action<string> onFail = null)
        {
            // Sends an empty JSON object; the string reply is handed unchanged to onComplete.
            NetworkHelper.SendReceiveData<string>("GetServerTime", "{}", onComplete, onError, onFail);
        }

        public void ListChatMessages(long timeStamp, Action onComplete = null, Action<ChatMessage[]> onMessageReceived = null, Action<RequestResult> onError = null, Action<string> onFail = null)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // The timestamp travels as a string under "s".
            dictionary.Add("s", timeStamp.ToString());
            NetworkHelper.SendReceiveData<ChatMessage[]>("ListChatMessages", JsonHelper.ToJson<Dictionary<string, object>>(dictionary), delegate(ChatMessage[] dataReceived, string str)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                // onComplete always runs first. onMessageReceived is skipped for null or empty
                // arrays, so a poll with no new messages yields only onComplete.
                if (dataReceived != null && dataReceived.Length > 0 && onMessageReceived != null)
                {
                    onMessageReceived(dataReceived);
                }
            }, onError, onFail);
        }

        public void PostChatMessage(int channel, string message, Action<RequestResult, string> onComplete = null, Action<RequestResult> onError = null, Action<string> onFail = null)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The channel number is sent as a string under "t" and the text under "s"; onComplete
            // receives both the RequestResult and the raw reply string.
            dictionary.Add("t", string.Empty + channel);
            dictionary.Add("s", message);
            NetworkHelper.SendReceiveData<RequestResult>("PostChatMessage", JsonHelper.ToJson<Dictionary<string, string>>(dictionary), onComplete, onError, onFail);
        }
    }
}
