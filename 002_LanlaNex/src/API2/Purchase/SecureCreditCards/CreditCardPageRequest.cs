/*
 * Immutable request for a hosted credit-card entry page, carrying the charge amount, cardholder
 * name, street and postal values for address checks, a mobile flag, and the URLs for success and
 * failure. Its keys are named through System.Text.Json attributes.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.API2.Purchase.SecureCreditCards;

public class CreditCardPageRequest
{
    [JsonPropertyName("type")]
    public string type { get; }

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

    /// <summary>
    /// The properties are get-only, so this constructor is the only place their values are set.
    /// </summary>
    public CreditCardPageRequest(string type, int chargeAmountx100, string nameOnCard, string avsStreet, string avsPostal, bool mobileSite, string completeUrl, string failedUrl)
    {
        this.type = type;
        this.chargeAmountx100 = chargeAmountx100;
        this.nameOnCard = nameOnCard;
        this.avsStreet = avsStreet;
        this.avsPostal = avsPostal;
        this.mobileSite = mobileSite;
        this.completeUrl = completeUrl;
        this.failedUrl = failedUrl;
    }
}
