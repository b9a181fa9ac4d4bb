/*
 * Builds the request body that asks to verify a secure payment; under System.Text.Json it nests
 * the given ID as {"verifySecurePayment":{"paymentId":...}}, and both levels are read-only once
 * constructed.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.Credit_Cards.WorldPay
{
    public class VerifyWorldPayPaymentRequest
    {
        [JsonPropertyName("verifySecurePayment")]
        public verifyPayment verifySecurePayment { get; }


        public VerifyWorldPayPaymentRequest(string paymentID)
        {
            verifySecurePayment = new verifyPayment(paymentID);
        }

        public class verifyPayment
        {
            [JsonPropertyName("paymentId")]
            public string paymentId { get; }

            public verifyPayment(string paymentId)
            {
                this.paymentId = paymentId;
            }
        }
    }
}
