/*
 * Models a request that asks for an event to be logged, carrying a payload string and its type
 * label, parsed from a JObject and written through a caller-supplied JsonTextWriter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.API2.SeatDeliveryPickup;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class FirebaseEventLog
    {
        public class Request: JsonParsable {
            public const string type = "FIREBASEEVENTLOG_REQUEST"; 
            public string data;
            public string dataType;

            public Request(string data, string dataType)
            {
                this.data = data;
                this.dataType = dataType;
            }

            public Request(JObject obj)
            {
                // Null lookups become empty strings, so both fields are non-null after parsing.
                data = DateTimeUtil.ValueFromObject<string>(obj, "data") ?? string.Empty;
                dataType = DateTimeUtil.ValueFromObject<string>(obj, "dataType") ?? string.Empty;
            }

            /// <summary>
            /// Writes into the caller's writer and neither flushes nor closes it, leaving that to
            /// the caller.
            /// </summary>
            public override void ToJson(JsonTextWriter jw)
            {
                jw.WriteStartObject();
                jw.Write("type", type);

                jw.Write("data", data);
                jw.Write("dataType", dataType);

                jw.WriteEndObject();
            }
        }

    }
}
