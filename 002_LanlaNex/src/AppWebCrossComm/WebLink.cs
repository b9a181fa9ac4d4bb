/*
 * Defines the web link request, which carries a link with its type string and can be rebuilt from
 * a parsed JObject, and a response that holds only its type constant.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using System.Text;

namespace LanlaNex.AppWebCrossComm
{
    public class WebLink
    {
        public class Request
        {
            public const string type = "WEB_LINK_REQUEST";
            public string link;

            public Request(string link)
            {
                this.link = link;
            }

            public Request(JObject obj)
            {
                // A missing link key yields an empty string, not null; the incoming type is not
                // checked.
                link = obj.SelectToken("link")?.ToString() ?? string.Empty;
            }

            /// <summary>
            /// Builds the JSON in a memory buffer; flushing before reading the buffer makes sure
            /// all written text is in it, and it is then decoded as UTF-8.
            /// </summary>
            public string ToJson()
            {
                using (var buffer = new MemoryStream())
                {
                    using (var sw = new StreamWriter(buffer))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write("link", link);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }
        }

        public class Response
        {
            public const string type = "WEB_LINK_RESPONSE";
        }
    }
}
