/*
 * Carries the redirect address and post data returned for a WorldPay payment, both settable and
 * named for System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.Credit_Cards.WorldPay
{
    public class WorldPayPaymentIDResponse
    {
        [JsonPropertyName("redirectUrl")]
        public string redirectUrl { get; set; }

        [JsonPropertyName("postData")]
        public string postData { get; set; }

        public WorldPayPaymentIDResponse(string redirectUrl, string postData)
        {
            this.redirectUrl = redirectUrl;
            this.postData = postData;
        }
    }
}
