/*
 * Carries a card-token verification call and its result. Request names its keys for Newtonsoft,
 * fixes requestType to "verifyToken", and wraps a separate token argument into an EventPacket.
 * Response reports approval, address and CVV checks, the AVS outcome and a charge token.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using LanlaNex.Recaptcha;

namespace LanlaNex.API2.Purchase.SecureCreditCards;

public class VerifyToken
{
    public class Request
    {
        [JsonProperty("requestType")]
        public string requestType { get; } = "verifyToken";

        [JsonProperty("billingStreet")]
        public string billingStreet { get; }

        [JsonProperty("billingPostal")]
        public string billingPostal { get; }

        /// <summary>
        /// This property serializes under the key "token" but holds singleUseToken; the
        /// constructor's own token argument goes to eventPacket instead.
        /// </summary>
        [JsonProperty("token")]
        public string singleUseToken { get; }

        [JsonProperty("heartlandResponse")]
        public string heartlandResponse { get; }

        [JsonProperty("cvv")]
        public string cvv { get; }

        [JsonProperty( "eventPacket" )]
        public EventPacket eventPacket { get; }

        /// <summary>
        /// Arguments run cvv, singleUseToken, token, which differs from the property order, so
        /// positional calls must follow this list. heartlandResponse may be left out and stays
        /// null.
        /// </summary>
        public Request(string billingStreet, string billingPostal, string cvv, string singleUseToken, string token, string heartlandResponse = null)
        {
            // Built first from the token argument through EventPacket.FromToken and kept alongside
            // the billing fields.
            this.eventPacket = EventPacket.FromToken(token);
            this.billingStreet = billingStreet;
            this.billingPostal = billingPostal;
            this.cvv = cvv;
            this.singleUseToken = singleUseToken;
            this.heartlandResponse = heartlandResponse;
        }
    }

    public class Response
    {
        [JsonProperty("wasApproved")]
        public bool wasApproved { get; }

        [JsonProperty("passedAvs")]
        public bool passedAvs { get; }

        [JsonProperty("passedCVV")]
        public bool passedCVV { get; }

        /// <summary>
        /// The AVSResult stating if the values passed the AVS test
        /// <list type="table">
        /// <listheader>Results are as followed</listheader>
        /// <item><term>Passed = 0</term></item>
        /// <item><term>FailedStreet = 1</term></item>
        /// <item><term>FailedZip = 2</term></item>
        /// <item><term>FailedStreetAndZip = 3</term></item>
        /// <item><term>Unknown = 4</term></item>
        /// <item><term>UnknownCardType = 5</term></item>
        /// </list>
        /// </summary>
        public enum AVSResult {
            Passed,
            FailedStreet,
            FailedZip,
            FailedStreetAndZip,
            Unknown,
            UnknownCardType
        }

        [JsonProperty("chargeToken")]
        public string chargeToken { get; }

        /// <summary>
        /// Newtonsoft writes an enum as its number unless a string enum converter is configured, so
        /// Passed appears as 0.
        /// </summary>
        [JsonProperty("avsResult")]
        public AVSResult avsResult { get; }

        /// <summary>
        /// avsResult arrives as an int between passedAvs and passedCVV and is cast to AVSResult by
        /// the declared order.
        /// </summary>
        public Response(bool wasApproved, bool passedAvs, int avsResult, bool passedCVV, string chargeToken)
        {
            this.wasApproved = wasApproved;
            this.passedAvs = passedAvs;
            this.passedCVV = passedCVV;
            this.chargeToken = chargeToken;
            try {
                this.avsResult = (AVSResult)avsResult;
            } catch {
                this.avsResult = AVSResult.Unknown;
            }
        }

    }

}
