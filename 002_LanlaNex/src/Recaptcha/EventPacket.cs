/*
 * Carries the fields of a reCAPTCHA event and writes them as one JSON object through a Newtonsoft
 * JsonTextWriter, using the same key names as its System.Text.Json attributes.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;
using System.Numerics;
using System.Text.Json.Serialization;

namespace LanlaNex.Recaptcha
{
    public class EventPacket
    {
        [JsonPropertyName("token")]
        public string token { get; }
        [JsonPropertyName("siteKey")]
        public string siteKey = "YOUR_RECAPTCHA_SITE_KEY";
        [JsonPropertyName("userAgent")]
        public string? userAgent { get; }
        [JsonPropertyName("userIpAddress")]
        public string userIpAddress { get; }
        [JsonPropertyName("expectedAction")]
        public string expectedAction { get; }
        [JsonPropertyName("hashedAccountId")]
        public string? hashedAccountId { get; }

        /// <summary>
        /// Shortcut for a token-only event: the user address and the expected action are fixed
        /// values, and the account hash and user agent stay null.
        /// </summary>
        public static EventPacket FromToken(string token)
        {
            return new EventPacket(token: token, userIpAddress: "127.0.0.1", expectedAction: "SUBMIT");
        }

        /// <summary>
        /// The site key is not a parameter; it keeps the field's initial value unless it is set
        /// afterwards.
        /// </summary>
        public EventPacket( string token, string userIpAddress, string expectedAction, string? hashedAccountId = null, string? userAgent = null)
        {
            this.token = token;
            this.userAgent = userAgent;
            this.userIpAddress = userIpAddress;
            this.expectedAction = expectedAction;
            this.hashedAccountId = hashedAccountId;
        }


        /// <summary>
        /// Writes a complete object but neither flushes nor closes the writer, so the caller must
        /// have the writer positioned where a value may go. A null userAgent or hashedAccountId is
        /// written as JSON null rather than left out.
        /// </summary>
        public void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("token", this.token);
            jw.WritePropertyNameAndValue("siteKey", this.siteKey);
            jw.WritePropertyNameAndValue("userAgent", this.userAgent);
            jw.WritePropertyNameAndValue("userIpAddress", this.userIpAddress);
            jw.WritePropertyNameAndValue("expectedAction", this.expectedAction);
            jw.WritePropertyNameAndValue("hashedAccountId", this.hashedAccountId);
            jw.WriteEndObject();
        }
    }
}
