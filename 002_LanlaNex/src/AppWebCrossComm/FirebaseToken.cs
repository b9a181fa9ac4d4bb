/*
 * Defines the token request tag and the response that returns a messaging token, read from and
 * written to the fcmToken key.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class FirebaseToken
    {
        /// <summary>
        /// Holds only the request tag; the request carries no other data.
        /// </summary>
        public class GetToken {
            public const string type = "FIREBASE_GET_TOKEN"; 
        }
        public class GetTokenResponse {
            public const string type = "FIREBASE_GET_TOKEN_RESPONSE"; 
            public string token;
            public GetTokenResponse(string token)
            {
                this.token = token;
            }
            public GetTokenResponse(JObject job)
            {
                // ToString on a JSON string gives its raw text; a missing key yields null through
                // ?. and falls back to an empty string.
                token = job.SelectToken("fcmToken")?.ToString() ?? string.Empty;
            }
            
            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);
                    jw.Write("fcmToken", token);
                    jw.WriteEndObject();
                    // Flush moves the buffered text into memoryStream before it is read.
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

        }

    }
}
