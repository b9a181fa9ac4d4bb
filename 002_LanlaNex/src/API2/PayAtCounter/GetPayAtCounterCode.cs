/*
 * Builds the request for a pay-at-counter code and reads its answer. Request writes itself to a
 * JSON string by hand with a Newtonsoft writer. Response is built from a parsed JToken.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using System.IO;
using System.Text;

namespace LanlaNex.API2.PayAtCounter;

public class GetPayAtCounterCode
{
    public class Request
    {
        public string cardData {
            get;set;
        }

        public string jwt { get;set; }

        public Request(string cardData, string jwt)
        {
            this.cardData = cardData;
            this.jwt = jwt;
        }

        public string ToJson ()
        {
            using (var ms = new MemoryStream())
            using (var sw = new StreamWriter(ms))
            using (var jw = new JsonTextWriter(sw))
            {
                jw.WriteStartObject();
                // cardData is left out of the object when null or empty, while jwt is written in
                // every case.
                if (!string.IsNullOrEmpty(cardData) ) { jw.Write("cardData", cardData); }
                jw.Write("jwt", jwt);
                jw.WriteEndObject();
                // The StreamWriter buffers characters, so without this flush ms.ToArray() could
                // return an empty or cut-off buffer.
                jw.Flush();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }

    public class Response
    {
        public string paycode
        {
            get; set;
        }

        public bool verified
        {
            get; set;
        }

        public Response(string paycode, bool verified)
        {
            this.paycode = paycode;
            this.verified = verified;
        }

        public Response(JToken token)
        {
            // A paycode the token does not yield comes back as "N/A" rather than null.
            paycode = token.ValueFromToken<string>("paycode") ?? "N/A";
            verified = token.ValueFromToken<bool>("verified");
        }
    }
}
