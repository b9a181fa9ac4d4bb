/*
 * Holds a card payment described by a token plus card display and billing details, and writes it
 * as a single JSON object when its Payment.ToJson override is called. Every value is passed to the
 * public constructor and is read-only afterwards. The output holds the fixed type tag, the charge
 * amount, the tip amount from the Payment base, and then the seven card and billing strings in the
 * order the constructor takes them.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase {
    public class HeartlandHostedPayment : Payment {
        [JsonProperty("type")]
        public override string type { get; } = "heartlandHosted";

        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }

        [JsonProperty("token")]
        public string token { get; }

        [JsonProperty("cardLast4")]
        public string cardLast4 { get; }

        [JsonProperty("cardType")]
        public string cardType { get; }

        [JsonProperty("maskCardNumber")]
        public string maskCardNumber { get; }

        [JsonProperty("cvv")]
        public string cvv { get; }

        [JsonProperty("billingAddress")]
        public string billingAddress { get; }

        [JsonProperty("billingPostal")]
        public string billingPostal { get; }

        public HeartlandHostedPayment(
            int chargeAmountx100,
            string token,
            string cardLast4,
            string cardType,
            string maskCardNumber,
            string cvv,
            string billingAddress,
            string billingPostal
            ) {
            this.chargeAmountx100 = chargeAmountx100;
            this.token = token;
            this.cardLast4 = cardLast4;
            this.cardType = cardType;
            this.maskCardNumber = maskCardNumber;
            this.cvv = cvv;
            this.billingAddress = billingAddress;
            this.billingPostal = billingPostal;
        }

        /// <summary>
        /// tipAmountx100 comes from the Payment base and is not set by this constructor. Each
        /// string is handed to the extension writer as given, with no check for null or empty
        /// values.
        /// </summary>
        public override void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("token", token);
            jw.WritePropertyNameAndValue("cardLast4", cardLast4);
            jw.WritePropertyNameAndValue("cardType", cardType);
            jw.WritePropertyNameAndValue("maskCardNumber", maskCardNumber);
            jw.WritePropertyNameAndValue("cvv", cvv);
            jw.WritePropertyNameAndValue("billingAddress", billingAddress);
            jw.WritePropertyNameAndValue("billingPostal", billingPostal);

            jw.WriteEndObject();
        }
    }
}
