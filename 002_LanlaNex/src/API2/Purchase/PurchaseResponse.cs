/*
 * Holds a purchase result: pickup and receipt numbers, a check-in id and the local transaction
 * time, alongside an error code, message, target and a chain of PurchaseException objects linked
 * through innerException. Names are mapped with System.Text.Json attributes, and
 * PurchaseException's constructor also carries a Newtonsoft attribute for its inner exception.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LanlaNex.API2.Purchase;

public class PurchaseResponse
{
    public PurchaseResponse(string? pickupNumber, long receiptNumber, long checkInId,
        string transactionTimeLocal, int? code, PurchaseException? exception,
        string? message, string? target, List<AuthUserCard_Credit>? potentialStoredCards)
    {
        this.pickupNumber = pickupNumber;
        this.receiptNumber = receiptNumber;
        this.checkInId = checkInId;
        this.transactionTimeLocal = transactionTimeLocal;
        this.code = code;
        this.exception = exception;
        this.message = message;
        this.target = target;
        // A missing card list becomes empty, so callers can iterate it without a null check.
        this.potentialStoredCards = potentialStoredCards ?? new List<AuthUserCard_Credit>();
    }

    [JsonPropertyName("pickupNumber")] public string? pickupNumber { get; }

    [JsonPropertyName("receiptNumber")] public long receiptNumber { get; }

    [JsonPropertyName("checkInId")] public long checkInId { get; }

    [JsonPropertyName("transactionTimeLocal")]
    public string transactionTimeLocal { get; }

    [JsonPropertyName("potentialStoredCards")]
    public List<AuthUserCard_Credit> potentialStoredCards { get; }

    /// <summary>
    /// These four have no JsonPropertyName, so System.Text.Json matches them by member name under
    /// whatever naming policy its options set.
    /// </summary>
    public int? code { get; }
    public PurchaseException? exception { get; }
    public string? message { get; }
    public string? target { get; }

    /// <summary>
    /// Reads only the top-level exception's message and does not walk innerException. The result is
    /// null when there is no exception.
    /// </summary>
    public string? firstExceptionMessage => exception?.message;
}

public class PurchaseException
{
    /// <summary>
    /// The Newtonsoft attribute binds the JSON key exception to innerException when Newtonsoft
    /// builds this object through its constructor.
    /// </summary>
    public PurchaseException(int code, [Newtonsoft.Json.JsonProperty("exception")] PurchaseException? innerException, string? message, string? target)
    {
        this.code = code;
        this.innerException = innerException;
        this.message = message;
        this.target = target;
    }

    [JsonPropertyName("code")] public int code { get; set; }

    [JsonPropertyName("exception")] public PurchaseException? innerException { get; set; }

    [JsonPropertyName("message")] public string? message { get; set; }

    [JsonPropertyName("target")] public string? target { get; set; }
}
