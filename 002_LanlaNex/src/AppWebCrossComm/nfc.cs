/*
 * Models the reply to an NFC start request, holding whether starting worked and whether NFC is
 * disabled, built from values or a parsed JObject and written back as a JSON object tagged
 * NFC_START_RESP.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class NFC
    {
        public class StartResp
        {
            public const string type = "NFC_START_RESP"; 
            /// <summary>
            /// The two flags are independent of each other, and ToJson writes both whatever their
            /// values.
            /// </summary>
            public bool worked;
            public bool isDisabled;

            public StartResp(bool worked, bool isDisabled)
            {
                this.worked = worked;
                this.isDisabled = isDisabled;
            }
            public StartResp(JObject obj)
            {
                worked = DateTimeUtil.ValueFromObject<bool>(obj, "worked");
                isDisabled = DateTimeUtil.ValueFromObject<bool>(obj, "isDisabled");
            }

            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    jw.Write("worked", worked);
                    jw.Write("isDisabled", isDisabled);

                    jw.WriteEndObject();
                    // Flush moves the StreamWriter's buffer into memoryStream before ToArray reads
                    // it.
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

        }


    }
}
