/*
 * Defines the phone dial request, which carries a phone number with its type string and can be
 * rebuilt from a parsed JObject, and a response that holds only its type constant.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using LanlaNex.Extensions;
using System.Text;

namespace LanlaNex.AppWebCrossComm
{
    /*
     {"type": "PHONE_DIAL_REQUEST", "phoneNumber": "<number>"}
    {"type": "PERMISSION_CHECK_REQUEST"}
     */
    public class PhoneDialer
    {
        public class Request
        {
            public const string type = "PHONE_DIAL_REQUEST";
            public string phoneNumber;


            public Request(string phoneNumber)
            {
                this.phoneNumber = phoneNumber;
            }

            public Request(JObject obj)
            {
                // A missing phoneNumber key yields an empty string, and a non-string token yields
                // its own text form; the incoming type is not checked.
                phoneNumber = obj.SelectToken("phoneNumber")?.ToString() ?? string.Empty;
            }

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
                            jw.Write("phoneNumber", phoneNumber);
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
            /// <summary>
            /// The response has no payload; only its type name is defined.
            /// </summary>
            public const string type = "PHONE_DIAL_RESPONSE";
        }
    }
}
