/*
 * Holds an error flag and its reasons for System.Text.Json, with get-only properties filled
 * through the constructor and nulls replaced by defaults.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;

namespace LanlaNex.Credit_Cards.Heartland;

public class HeartlandPaymentError
{
	[JsonPropertyName("error")]
	public bool error { get; }

	[JsonPropertyName("reasons")]
	public List<Reason> reasons { get; }

	public HeartlandPaymentError(bool error, List<Reason> reasons)
	{
		this.error = error;
		// A null list becomes empty, just as Reason turns a null code or message into "unknown",
		// so readers need no null checks.
		this.reasons = reasons ?? new List<Reason>();
	}

	public class Reason
	{
		[JsonPropertyName("code")]
		public string code;

		[JsonPropertyName("message")]
		public string message;

		public Reason(string code, string message)
		{
			this.code = code ?? "unknown";
			this.message = message ?? "unknown";
		}
	}

}
