/*
 * Carries a beacon ranging request made of a beacon uuid with optional major and minor numbers. It
 * is created from values or from a parsed JObject, and ToJson writes the same three keys plus the
 * BEACON_RANGING_ADD tag, so a parsed request is written back under the same names.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class BeaconRanging
    {
        public class Request {
            public const string type = "BEACON_RANGING_ADD"; 
            /// <summary>
            /// The JObject constructor substitutes an empty string when the lookup returns null;
            /// the value constructor stores whatever it is given.
            /// </summary>
            public string uuid;
            /// <summary>
            /// Nullable so a request can leave major and minor unset; the JObject constructor keeps
            /// null where the lookup gives none.
            /// </summary>
            public ushort? major;
            public ushort? minor;

            public Request(string uuid, ushort? major, ushort? minor)
            {
                this.uuid = uuid;
                this.major = major;
                this.minor = minor;
            }

            public Request(JObject obj)
            {
                uuid = DateTimeUtil.ValueFromObject<string>(obj, "uuid") ?? string.Empty;
                major = DateTimeUtil.ValueFromObject<ushort?>(obj, "major");
                minor = DateTimeUtil.ValueFromObject<ushort?>(obj, "minor");
            }
            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    jw.Write("uuid", uuid);
                    jw.Write("major", major);
                    jw.Write("minor", minor);

                    jw.WriteEndObject();
                    // Flush pushes the buffered text into memoryStream before ToArray reads it.
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
        }
    }
}
