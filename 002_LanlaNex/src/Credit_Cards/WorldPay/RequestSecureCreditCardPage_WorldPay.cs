/*
 * Builds the body that asks for a WorldPay hosted card page: an event packet made from a token,
 * and a request with the charge, cardholder and address values, the completion and failure
 * addresses and the page's display settings. All request values are fixed at construction; only
 * eventPacket has a setter.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using LanlaNex.Recaptcha;

namespace LanlaNex.Credit_Cards.WorldPay
{
    public class RequestSecureCreditCardPage_WorldPay
    {
        /// <summary>
        /// This property is named with Newtonsoft's attribute and the next one with
        /// System.Text.Json's; both keys equal the property names, so either serializer writes the
        /// same two keys.
        /// </summary>
        [JsonProperty("eventPacket")]
        public EventPacket eventPacket { get; set; }

        [JsonPropertyName("creditCardPageRequest")]
        public Request creditCardPageRequest { get; }

        public RequestSecureCreditCardPage_WorldPay(int chargeAmountx100, string nameOnCard, string avsStreet, string avsPostal, bool mobileSite, string completeUrl, string failedUrL, WorldPaySecurePageDetails displaySettings, string token)
        {
            // EventPacket.FromToken turns the token argument into the packet; the token itself is
            // not kept on this object.
            eventPacket = EventPacket.FromToken(token);
            creditCardPageRequest = new Request(chargeAmountx100, nameOnCard, avsStreet, avsPostal, mobileSite, completeUrl, failedUrL, displaySettings);
        }

        public class Request
        {
            [JsonPropertyName("chargeAmountx100")]
            public int chargeAmountx100 { get; }

            [JsonPropertyName("nameOnCard")]
            public string nameOnCard { get; }

            [JsonPropertyName("avsStreet")]
            public string avsStreet { get; }

            [JsonPropertyName("avsPostal")]
            public string avsPostal { get; }

            [JsonPropertyName("mobileSite")]
            public bool mobileSite { get; }

            [JsonPropertyName("completeUrl")]
            public string completeUrl { get; }

            [JsonPropertyName("failedUrl")]
            public string failedUrl { get; }

            [JsonPropertyName("displaySettings")]
            public WorldPaySecurePageDetails displaySettings { get; }

            /// <summary>
            /// A public field fixed to "worldPayHostedRequest" that the constructor never sets.
            /// </summary>
            [JsonPropertyName("type")]
            public string type = "worldPayHostedRequest";

            public Request(int chargeAmountx100, string nameOnCard, string avsStreet, string avsPostal, bool mobileSite, string completeUrl, string failedUrl, WorldPaySecurePageDetails displaySettings)
            {
                this.chargeAmountx100 = chargeAmountx100;
                this.nameOnCard = nameOnCard;
                this.avsStreet = avsStreet;
                this.avsPostal = avsPostal;
                this.mobileSite = mobileSite;
                this.completeUrl = completeUrl;
                this.failedUrl = failedUrl;
                this.displaySettings = displaySettings;
            }
        }
    }
}
