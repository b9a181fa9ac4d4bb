/*
 * Defines the MESSAGE_POP reply, which carries a title and a message.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace ObveDex.Communication
{
    public class Messaging
    {
        public Messaging()
        {

        }

        /// <summary>
        /// Both strings are stored as given and written under the keys title and message.
        /// </summary>
        public class PopMessage : BaseResponse
        {
            public const string type = "MESSAGE_POP";
            public string title;
            public string message;
            public PopMessage(string title, string message) : base(PopMessage.type)
            {
                this.title = title;
                this.message = message;
            }

            /// <summary>
            /// Writes only the two strings.
            /// </summary>
            protected override void InteralToJson(JsonTextWriter jw)
            {
                jw.Write("title", this.title);
                jw.Write("message", this.message);
            }
        }
    }
}
