/*
 * Immutable snapshot of one loyalty card: number, remaining debit, points, and lists of item and
 * ticket credits. The properties are filled only by the constructor and mapped through both
 * JSONKey and JsonProperty. AuthenticatedUser walks itemCredits and ticketCredits to answer its
 * redemption questions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.API2.Gift;
using JalteNo.DataConversion;

namespace LanlaNex.API2.Purchase;

public class AuthUserCard_Loyalty : DataConverter
{

    [JSONKey("cardNumber", true)]
    [JsonProperty("cardNumber")]
    public string cardNumber { get; }

    [JSONKey("debitRemainingx100", true)]
    [JsonProperty("debitRemainingx100")]
    public int debitRemainingx100 { get; }

    [JSONKey("points", true)]
    [JsonProperty("points")]
    public Points points { get; }

    [JSONKey("itemCredits", true)]
    [JsonProperty("itemCredits")]
    public List<ItemCredit> itemCredits { get; }

    [JSONKey("ticketCredits", true)]
    [JsonProperty("ticketCredits")]
    public List<TicketCredit> ticketCredits { get; }

    /// <summary>
    /// The lists are stored as given. A null list here would make the loops in AuthenticatedUser
    /// throw, so callers pass empty lists instead.
    /// </summary>
    public AuthUserCard_Loyalty(string cardNumber, int debitRemainingx100, Points points, List<ItemCredit> itemCredits, List<TicketCredit> ticketCredits)
    {
        this.cardNumber = cardNumber;
        this.debitRemainingx100 = debitRemainingx100;
        this.points = points;
        this.itemCredits = itemCredits;
        this.ticketCredits = ticketCredits;
    }

}
