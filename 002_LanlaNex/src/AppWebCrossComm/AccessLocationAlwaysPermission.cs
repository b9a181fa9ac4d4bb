/*
 * Defines the message tags for an always-on location permission exchange and a Response that
 * carries an integer permission code. A Response is built either from a known code or from a
 * parsed JObject, and ToJson writes it back as a flat object tagged with the response type.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class AccessLocationAlwaysPermission
    {
        public const string type = "ACCESS_LOCATION_ALWAYS"; 

        public class Response {
            public const string type = "ACCESS_LOCATION_ALWAYS_RESPONSE"; 
            /// <summary>
            /// Stays 0 only for responses built from an int; the JObject constructor overwrites it
            /// in every branch with the parsed value, -1 or -2.
            /// </summary>
            public int permission = 0;

            public Response(int permission)
            {
                this.permission = permission;
            }
            public Response(JObject obj)
            {
                try
                {
                    JToken token = obj.SelectToken("permission");
                    if (token != null)
                    {
                        permission = (int)token;
                    }
                    else
                    {
                        permission = -1; // no permission
                    }
                }
                catch
                {
                    permission = -2; // error
                }
            }
            
            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    jw.Write("permission", permission);

                    jw.WriteEndObject();
                    // Flush moves the StreamWriter's buffered text into memoryStream; without it
                    // ToArray could return nothing.
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

        }

    }
}
