/*
 * The result of a gift card balance lookup: whether the card exists, the remaining debit amount
 * (null when none is given), point totals, item and ticket credits, and registration state. Only
 * registration has a setter, so it can be attached or replaced after construction. The JSON key
 * for isRegistered is "IsRegistered" with a capital I.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Linq;
using LanlaNex;
using LanlaNex.API2.Gift;



namespace LanlaNex.API2.Gift;

public class CheckBalanceReponse
{
	[JsonPropertyName("cardExists")]
	public bool cardExists { get; }

	[JsonPropertyName("debitRemainingx100")]
	public int? debitRemainingx100 { get; }

	[JsonPropertyName("IsRegistered")]
	public bool isRegistered { get; }

	[JsonPropertyName("points")]
	public Points points { get; }

	[JsonPropertyName("itemCredits")]
	public List<ItemCredit> itemCredits { get; }

	[JsonPropertyName("ticketCredits")]
	public List<TicketCredit> ticketCredits { get; }

	[JsonPropertyName("registration")]
	public CardRegistration  registration { get; set; }

	public CheckBalanceReponse(
		bool cardExists,
		int? debitRemainingx100,
		Points points,
		List<ItemCredit> itemCredits,
		List<TicketCredit> ticketCredits,
		bool isRegistered,
		CardRegistration registration)
	{
		this.cardExists = cardExists;
		this.debitRemainingx100 = debitRemainingx100;
		this.points = points;
		this.itemCredits = itemCredits;
		this.ticketCredits = ticketCredits;
		this.isRegistered = isRegistered;
		this.registration = registration;
	}
}
