/*
 * Describes a payment result as a reference string plus card details, with get-only properties
 * whose values arrive only through the constructors.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.Credit_Cards.Heartland;

public class HeartlandPaymentResponse
{
	[JsonPropertyName("paymentReference")]
	public string paymentReference { get; }

	[JsonPropertyName("details")]
	public Details paymentDetails { get; }

	/// <summary>
	/// The Newtonsoft attribute maps the "details" key onto this parameter, whose name differs from
	/// the key; System.Text.Json instead matches the parameter to the paymentDetails property,
	/// whose JSON name is "details".
	/// </summary>
	public HeartlandPaymentResponse(string paymentReference, [Newtonsoft.Json.JsonProperty("details")] Details paymentDetails)
	{
		this.paymentReference = paymentReference;
		this.paymentDetails = paymentDetails;
	}

	/// <summary>
	/// Card fields are all strings, expiry month and year included, so leading zeros and formatting
	/// are kept as received.
	/// </summary>
	public class Details
	{
		[JsonPropertyName("cardNumber")]
		public string cardNumber { get; }

		[JsonPropertyName("cardBin")]
		public string cardBin { get; }

		[JsonPropertyName("cardLast4")]
		public string cardLast4 { get; }

		[JsonPropertyName("cardType")]
		public string cardType { get; }

		[JsonPropertyName("cardSecurityCode")]
		public string cardSecurityCode { get; }

		[JsonPropertyName("expiryMonth")]
		public string expiryMonth { get; }

		[JsonPropertyName("expiryYear")]
		public string expiryYear { get; }

		public Details(string cardNumber, string cardBin, string cardLast4, string cardType, string cardSecurityCode, string expiryMonth, string expiryYear)
		{
			this.cardNumber = cardNumber;
			this.cardBin = cardBin;
			this.cardLast4 = cardLast4;
			this.cardType = cardType;
			this.cardSecurityCode = cardSecurityCode;
			this.expiryMonth = expiryMonth;
			this.expiryYear = expiryYear;
		}
	}

}
