/*
 * An item credit on a gift card. Its expires and validAfter inputs are milliseconds since
 * 1970-01-01, turned into DateTime values and status flags in the constructor.
 */
using System;
using System.Text.Json.Serialization;




namespace LanlaNex.API2.Gift;

public class ItemCredit
{
	[JsonPropertyName("id")]
	public int id { get; }

	[JsonPropertyName("amount")]
	public int amount { get; }

	[JsonPropertyName("expires")]
	public DateTime expires { get; }

	[JsonPropertyName("validAfter")]
	public DateTime validAfter { get; }

	[JsonPropertyName("unlimitedAmount")]
	public bool unlimitedAmount { get; }

	[JsonPropertyName("itemName")]
	public string itemName { get; }

	[JsonPropertyName("itemNameId")]
	public long? itemNameId { get; }
	public bool? isExpired;
	public bool isValid;

	/// <summary>
	/// Zero expires means isExpired false, a time after the epoch compares with UtcNow, and a
	/// negative value gives null. For example, expires 86400000 gives 1970-01-02, which is past, so
	/// isExpired is true. A validAfter at or before the epoch makes isValid true at once.
	/// </summary>
	public ItemCredit(int id, int amount, long expires, long validAfter, bool unlimitedAmount, string itemName, long? itemNameId)
	{
		var dtEpoch = new DateTime(1970, 1, 1);

		this.id = id;
		this.itemNameId = itemNameId;
		this.amount = amount;
		this.expires = dtEpoch + TimeSpan.FromMilliseconds(expires);
		if (expires == 0)
			this.isExpired = false;
		else if (this.expires > dtEpoch)
			this.isExpired = this.expires < DateTime.UtcNow;
		else this.isExpired = null;
		this.validAfter = dtEpoch + TimeSpan.FromMilliseconds(validAfter);
		if (this.validAfter > dtEpoch)
			isValid = this.validAfter < DateTime.UtcNow;
		else isValid = true;
		this.unlimitedAmount = unlimitedAmount;
		this.itemName = itemName;
	}
	/// <summary>
	/// Equality compares only isExpired, isValid, unlimitedAmount and itemName. Id, amount and
	/// dates are ignored, so two credits for the same item in the same state count as equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null || !this.GetType().Equals(obj.GetType()))
		{
			return false;
		}
		else
		{
			ItemCredit objCredit = (ItemCredit)obj;

			// return true if the fields match:
			return isExpired == objCredit.isExpired &&
					isValid == objCredit.isValid &&
					unlimitedAmount == objCredit.unlimitedAmount &&
					itemName == objCredit.itemName;
		}
	}

	/// <summary>
	/// Sums the hash codes of the same fields Equals compares, so equal credits hash alike; a null
	/// itemName adds 0.
	/// </summary>
	public override int GetHashCode()
	{
		return isExpired.GetHashCode() + isValid.GetHashCode() +
				unlimitedAmount.GetHashCode() + (itemName?.GetHashCode() ?? 0);
	}

}
