/*
 * Read-only result of verifying a WorldPay card payment: approval, the street and postal
 * address-check failures, card details with a masked number, and a token. Every property is
 * get-only, so all values are fixed by the constructor.
 */
using System.Text.Json.Serialization;

public class VerifyWorldPayPaymentResponse
{
    [JsonPropertyName("approved")]
    public bool approved { get; }
    [JsonPropertyName("failedStreetAVS")]
    public bool failedStreetAVS { get; }
    [JsonPropertyName("failedPostalAVS")]
    public bool failedPostalAVS { get; }

    [JsonPropertyName("cardType")]
    public string cardType { get; }
    [JsonPropertyName("avsResultCode")]
    public string avsResultCode { get; }
    [JsonPropertyName("maskedCardNumber")]
    public string maskedCardNumber { get; }
    [JsonPropertyName("cvvResultCode")]
    public string cvvResultCode { get; }
    [JsonPropertyName("cardHolderName")]
    public string cardHolderName { get; }
    [JsonPropertyName("token")]
    public string token { get; }

    /// <summary>
    /// Each parameter goes straight to the property of the same name; nothing is validated or
    /// transformed.
    /// </summary>
    public VerifyWorldPayPaymentResponse(bool approved, bool failedStreetAVS, bool failedPostalAVS, string cardType, string avsResultCode, 
        string maskedCardNumber, string cvvResultCode, string cardHolderName, string token)
    {
        this.approved = approved;
        this.failedStreetAVS = failedStreetAVS;
        this.failedPostalAVS = failedPostalAVS;
        this.cardType = cardType;
        this.avsResultCode = avsResultCode;
        this.maskedCardNumber = maskedCardNumber;
        this.cvvResultCode = cvvResultCode;
        this.cardHolderName = cardHolderName;
        this.token = token;
    }
}
