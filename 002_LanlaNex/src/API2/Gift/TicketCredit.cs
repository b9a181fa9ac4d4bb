/*
 * A ticket credit on a gift card, possibly limited to a required title. Its expired and validAfter
 * inputs are milliseconds since 1970-01-01, converted in the constructor into dates and status
 * flags.
 */
using System;
using System.Text.Json.Serialization;



namespace LanlaNex.API2.Gift;

public class TicketCredit
{
	[JsonPropertyName("id")]
	public int id {get;}

	[JsonPropertyName("amount")]
	public int amount { get; }

	[JsonPropertyName("expired")]
	public DateTime expired { get; }

	[JsonPropertyName("validAfter")]
	public DateTime validAfter { get; }

	[JsonPropertyName("unlimitedAmount")]
	public bool unlimitedAmount { get; }
	
	[JsonPropertyName("requiredTitle")]
	public string? requiredTitle { get; }

	/// <summary>
	/// Read through isExpired; null means the expiry time was at or before the epoch.
	/// </summary>
	private readonly bool? expiredState;
	public bool? isExpired => expiredState;

	public bool isValid { get; }

	/// <summary>
	/// Example: expired = 86400000 gives 1970-01-02.
	/// </summary>
	public TicketCredit(int id, int amount, long expired, long validAfter, bool unlimitedAmount, string requiredTitle)
	{
		var dtEpoch = new DateTime(1970, 1, 1);

		this.id = id;
		this.amount = amount;
		this.expired = dtEpoch + TimeSpan.FromMilliseconds(expired);
		// Unlike ItemCredit, zero gets no special case: any time at or before the epoch, including
		// 0, gives a null state, and a later time is compared with UtcNow.
		if (this.expired > dtEpoch)
			expiredState = this.expired < DateTime.UtcNow;
		else expiredState = null;
		this.validAfter = dtEpoch + TimeSpan.FromMilliseconds(validAfter);
		// A validAfter at or before the epoch counts as valid at once; a later one is valid only
		// after UtcNow has passed it.
		if (this.validAfter > dtEpoch)
			isValid = this.validAfter  < DateTime.UtcNow;
		else isValid = true;
		this.unlimitedAmount = unlimitedAmount;
		this.requiredTitle = requiredTitle;
	}
	/// <summary>
	/// Compares only the expired state, validity and unlimitedAmount. Id, amount, dates and
	/// requiredTitle are ignored.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null || !this.GetType().Equals(obj.GetType()))
		{
			return false;
		}
		else
		{
			TicketCredit objCredit = (TicketCredit)obj;

			// return true if the fields match:
			return  isExpired == objCredit.isExpired  &&
					isValid == objCredit.isValid &&
					unlimitedAmount == objCredit.unlimitedAmount;
		}
	}

	/// <summary>
	/// Adds the hash codes of the fields Equals uses, so equal credits hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return isExpired.GetHashCode() + isValid.GetHashCode() +
				unlimitedAmount.GetHashCode();
	}
}
