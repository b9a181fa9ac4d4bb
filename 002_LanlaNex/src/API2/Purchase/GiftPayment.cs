using Newtonsoft.Json;
using LanlaNex.API2.Gift;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase {
    /// <summary>
    /// Gift card payment that serializes itself by hand, so the JsonProperty attributes do not
    /// control the output of ToJson.
    /// </summary>
    public class GiftPayment : Payment {
        [JsonProperty("type")]
        public override string type { get; } = "gift";

        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }

        [JsonProperty("cardNumber")]
        public string cardNumber { get; } // This will now be base64 straight pass or plaintext manual pass. 
        
        [JsonIgnore]
        public CheckBalanceReponse? cardResp { get; set; }

        /// <summary>
        /// Only the two factory methods set this, so every instance is explicitly either swiped or
        /// manual.
        /// </summary>
        private bool IsSwiped = true;

        private GiftPayment(
            int chargeAmountx100,
            string cardNumber,
            CheckBalanceReponse? cardResp,
            bool isSwiped
            ) {
            this.chargeAmountx100 = chargeAmountx100;
            this.cardNumber = cardNumber;
            this.cardResp = cardResp;
            this.IsSwiped = isSwiped;
        }

        /// <summary>
        /// Manual entry keeps the balance response alongside the plaintext number and marks the
        /// payment as not swiped.
        /// </summary>
        public static GiftPayment CreateManualGift(int chargeAmountX100, string cardNumber, CheckBalanceReponse cardResp) {
            return new GiftPayment(chargeAmountX100, cardNumber, cardResp, false);
        }

        // This is expected to be base64 encoded already.
        public static GiftPayment CreateSwipedGift(int chargeAmountX100, string cardNumber) {
            // No balance response is kept for a swiped card, so cardResp stays null.
            return new GiftPayment(chargeAmountX100, cardNumber, null, true);
        }

        public override void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            // tipAmountx100 comes from Payment and is written even though this class never sets
            // it.
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);

            // Swiped cards go out under "cardNumberBase64" and manual ones under "cardNumber", so
            // the flag, not the string's content, decides which key the server reads. cardResp is
            // never written here.
            if (IsSwiped) { // Swiped cards do not require a response.
                jw.WritePropertyNameAndValue("cardNumberBase64", cardNumber);
            }
            else { // Manually entered gift cards require the "send back" properties for purpose of charging the card with the correct currency.
                jw.WritePropertyNameAndValue("cardNumber", cardNumber);
            }

            jw.WriteEndObject();
        }
    }
}
