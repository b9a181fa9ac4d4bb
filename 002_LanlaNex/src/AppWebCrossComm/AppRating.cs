/*
 * Builds the outgoing app-rating request: a JSON object tagged with the APP_RATING type and an
 * appID property whose key comes from appIDText.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class AppRating
    {
        public class Request {
            public const string type = "APP_RATING"; 
            /// <summary>
            /// Key used for appID when writing, so renaming the property on the wire only needs
            /// this constant.
            /// </summary>
            public const string appIDText = "appID"; 

            public string appID = null;

            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    // appID is null when the constructor is called without an argument, so it may
                    // be null here.
                    jw.Write(appIDText, appID);

                    jw.WriteEndObject();
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

            public Request(string appID = null)
            {
                this.appID = appID;
            }
        }
    }
}
