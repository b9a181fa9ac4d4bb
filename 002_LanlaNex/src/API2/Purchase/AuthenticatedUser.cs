/*
 * Models a signed-in customer's stored credit cards and loyalty cards, and answers redemption
 * questions by scanning every loyalty card's item or ticket credits. Most checks count a credit
 * only when isValid holds and isExpired is not true, with a null isExpired taken as not expired. A
 * ticket credit with an empty requiredTitle applies to any show, while others apply only to a
 * matching title. No method changes the cards; they return totals, flags, or lists of
 * RewardCreditAdjust entries. A private constructor behind testUser builds a fixed test account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using LanlaNex.API2.Gift;
using JalteNo.DataConversion;

namespace LanlaNex.API2.Purchase;
public class AuthenticatedUser : DataConverter
{
    /// <summary>
    /// Excluded from JSON and set true only by the private test constructor.
    /// </summary>
    [JsonIgnore]
    public bool isTestUser;

    [JSONKey("id", true)]
    [JsonProperty( "id" )]
    public string id { get; }

    [JSONKey("verified", true)]
    [JsonProperty( "verified" )]
    public bool verified { get; }

    [JSONKey("loyaltyCards",true)]
    [JsonProperty( "loyaltyCards" )]
    public List<AuthUserCard_Loyalty> loyaltyCards { get; }

    [JSONKey("storedCreditCards",true)]
    [JsonProperty( "storedCreditCards" )]
    public List<AuthUserCard_Credit> creditCards { get; }

    /// <summary>
    /// True only when both lists have entries: one loyalty card and no credit cards gives false.
    /// </summary>
    [JsonIgnore]
    public bool hasCards { get { return loyaltyCards.Count > 0 && creditCards.Count > 0; } }


    /// <summary>
    /// Sums amount over every item credit whose itemNameId matches, across all cards, without
    /// checking validity or expiry. Credits of 2 and 3 give 5, and any unlimited match returns 999
    /// at once.
    /// </summary>
    public int RedeemableAmount(Int64 id) {
        var ret = 0;
        foreach (var card in loyaltyCards) {
            foreach(var credit in card.itemCredits) {
                if (credit.itemNameId == id) {
                    ret += credit.amount;
                    if (credit.unlimitedAmount) {
                        return 999;
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Counts tickets flagged isRedemption in the given list against the maximum. With a maximum of
    /// 2 and one such ticket, the result is true.
    /// </summary>
    public bool hasRedeemableTicketsLeft(
        List<ScheduleData.AvailableTicket> tickets,
        string title
    ) {
        var maxRedemptions = GetMaximumAvailableRedemptions(title);
        var ticketRedemptionsThisPerf = tickets.Where(e=>e.isRedemption).Count();
        return ticketRedemptionsThisPerf < maxRedemptions;
    }

    /// <summary>
    /// For each card, adds the amounts of usable general credits, then, if a title is given, of
    /// usable credits for that title. Any unlimited credit met on the way returns 100 at once. For
    /// example, a general credit of 1 and a title credit of 2 give 3.
    /// </summary>
    public int GetMaximumAvailableRedemptions(
        string title
    ) {
        var currentMaximum = 0;
        foreach ( var loyaltyCard in loyaltyCards ) {
            var gotUnlimited = loyaltyCard.ticketCredits
            .Where(a=> {
                return string.IsNullOrEmpty(a.requiredTitle) && a.isValid && ! a.isExpired.GetValueOrDefault();
            })
            .ToArray();

            foreach ( var item in gotUnlimited ) {
                if (item.unlimitedAmount) {
                    return 100;
                } else {
                    currentMaximum += item.amount;
                }
            }

            // specific show
            if (title != null) {
                var gotSpecificUnlimited = loyaltyCard.ticketCredits
                .Where(a=> {
                        return a.requiredTitle == title && a.isValid && !a.isExpired.GetValueOrDefault();
                    } ).ToArray();

                foreach ( var item in gotSpecificUnlimited ) {
                    if (item.unlimitedAmount) {
                        return 100;
                    } else {
                        currentMaximum += item.amount;
                    }
                }
            }
        }
        return currentMaximum;
    }

    /// <summary>
    /// Returns true at the first card holding any usable general credit or credit for the title;
    /// amount is not checked, so a credit with amount 0 still counts.
    /// </summary>
    public bool ContainsRedeemableTickets (string title) {
        foreach (var loyaltyCard in loyaltyCards) {
            if (loyaltyCard.ticketCredits.Where(a=>string.IsNullOrEmpty(a.requiredTitle) && a.isValid &&!a.isExpired.GetValueOrDefault()).Any()) {
                return true;
            }
            if (title != null) {
                if (loyaltyCard.ticketCredits.Where(a=>a.requiredTitle == title && a.isValid && !a.isExpired.GetValueOrDefault()).Any()) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Builds up to amount ticket adjustments of quantity 1. The result is shorter than amount when
    /// the credits run out. For example, amount 3 with a title credit of 1 and a general credit of
    /// 5 gives one entry for the title credit and then two for the general one.
    /// </summary>
    public List<RewardCreditAdjust> GetRewardCreditAdjustsFromAmountAndTitle (int amount, string title) {
        var ret = new List<RewardCreditAdjust>();
        foreach (var loyaltyCard in loyaltyCards) {
            // check unlimited first, move on to anything
            var gotUnlimited = loyaltyCard.ticketCredits
            .Where(e=> {
                if (e.isValid && !e.isExpired.GetValueOrDefault()) {
                    if (e.unlimitedAmount) {
                        return string.IsNullOrEmpty(e.requiredTitle) || e.requiredTitle == title;
                    }
                }
                return false;
            })
            .ToList();
            // Sorts by expired in descending order, so First() takes the credit with the greatest
            // expired value.
            gotUnlimited.Sort((TicketCredit a, TicketCredit b)=>b.expired.CompareTo(a.expired));
            if (gotUnlimited.Any()) {
                var first = gotUnlimited.First();
                // Starting at ret.Count keeps entries already taken from earlier cards and fills
                // only the shortfall from the unlimited credit.
                for (var i = ret.Count; i < amount;i++) {
                    ret.Add(new RewardCreditAdjust(RewardCreditAdjust.CreditAdjustType.ticket,first.id,1));
                }
                // An unlimited credit fills the list, so later cards are not examined.
                break;
            }
            // Title-specific credits are used before general ones, so credits tied to this show
            // are consumed first.
            if (!string.IsNullOrEmpty(title)) {
            var gotSpecific = loyaltyCard.ticketCredits
                .Where(e=>title == e.requiredTitle && e.isValid && !e.isExpired.GetValueOrDefault())
                .ToList();
                gotSpecific.Sort((TicketCredit a, TicketCredit b)=>b.expired.CompareTo(a.expired));
                foreach ( var item in gotSpecific ) {
                    for (var q = 0;q< item.amount;q++) {
                        if (ret.Count < amount) {
                            ret.Add(new RewardCreditAdjust(RewardCreditAdjust.CreditAdjustType.ticket,item.id,1));
                        }
                    }
                }
            }
            {
                var gotSpecific = loyaltyCard.ticketCredits
                .Where(e=>string.IsNullOrEmpty( e.requiredTitle ) && e.isValid && !e.isExpired.GetValueOrDefault())
                .ToList();
                gotSpecific.Sort((TicketCredit a, TicketCredit b)=>b.expired.CompareTo(a.expired));
                foreach ( var item in gotSpecific ) {
                    for (var q = 0;q< item.amount;q++) {
                        if (ret.Count < amount) {
                            ret.Add(new RewardCreditAdjust(RewardCreditAdjust.CreditAdjustType.ticket,item.id,1));
                        }
                    }
                }
            }
                // Stops scanning further cards once the list holds exactly amount entries.
                if (ret.Count == amount) {
                    break;
                }

        }
        return ret;
    }

    /// <summary>
    /// Pairs the adjustments that could be covered with one id entry for each requested item that
    /// could not.
    /// </summary>
    public class ItemCreditRewardResponse {
        public List<RewardCreditAdjust> creditList;
        public List<Int64> idsToRemove;

        public ItemCreditRewardResponse(List<RewardCreditAdjust> ret, List<long> idsToRemove)
        {
            creditList = ret;
            this.idsToRemove = idsToRemove;
        }
    }

    /// <summary>
    /// For each distinct id, each occurrence q (0-based) goes to the first usable credit where q is
    /// below the running sum of amounts, or which is unlimited. For example, three requests against
    /// credits of 1 and 1 on one card: q=0 takes the first credit (sum 1), q=1 takes the second
    /// (sum 2), and q=2 finds none, so the id lands once in idsToRemove.
    /// </summary>
    public ItemCreditRewardResponse GetRewardCreditsFromItemIDs (List<Int64> ids) {
        var ret = new List<RewardCreditAdjust>();
        var idsToRemove = new List<Int64>();
        foreach (var id in ids.Distinct().ToList()) {
            var amtOfId = ids.Where(e=>e == id).Count();
            var alreadCounted = 0;
            for (var q =0;q < amtOfId;q++) {
                // The running sum goes on across the cards, as q does.
                var sumOfItems = 0;
                foreach (var loyaltyCard in loyaltyCards) {
                    var gotRedeemables = loyaltyCard.itemCredits
                    .Where(e=>e.itemNameId == id && e.isValid && ! e.isExpired.GetValueOrDefault())
                    .ToList();
                    // expires in order
                    gotRedeemables.Sort((ItemCredit a, ItemCredit b)=>b.expires.CompareTo(a.expires));

                    var countedThisItem = false;
                    foreach ( var item in gotRedeemables ) {
                        sumOfItems += item.amount;
                        // An unlimited credit matches every occurrence, so it can take all of
                        // them.
                        if ( q < sumOfItems || item.unlimitedAmount) {
                            ret.Add(new RewardCreditAdjust(RewardCreditAdjust.CreditAdjustType.item,item.id,1));
                            alreadCounted ++;
                            countedThisItem = true;
                            break;
                        }
                    }
                    if (countedThisItem) {
                        break;
                    }
                }
            }
            // Each occurrence left without a credit adds one copy of the id.
            if (amtOfId != alreadCounted) {
                for (var i = 0; i < amtOfId - alreadCounted;i++ ) {
                    idsToRemove.Add(id);
                }
            }
        }
        return new ItemCreditRewardResponse(ret,idsToRemove);
    }

    /// <summary>
    /// Returns true when the given time lies before the current local clock time; the user's data
    /// is not consulted.
    /// </summary>
    public bool isValid(DateTime time) {
        return time < DateTime.Now;
    }

    /// <summary>
    /// Takes the first item credit with a matching itemNameId on any card, without checking
    /// validity or expiry, and returns an adjustment of quantity -1, or null when none matches.
    /// </summary>
    public RewardCreditAdjust getCreditAdjustFromItemName (Int64 id) {
        foreach (var loyaltyCard in loyaltyCards) {
            foreach (var credit in loyaltyCard.itemCredits) {
                if (credit.itemNameId == id) {
                    return new RewardCreditAdjust(RewardCreditAdjust.CreditAdjustType.item,credit.id,-1);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Totals amounts as RedeemableAmount does, but needs the total to strictly exceed
    /// amountInCart: a total of 2 with 2 in the cart gives false. An unlimited match gives true.
    /// </summary>
    public bool isAvailableForRedemption (Int64 id, int amountInCart) {
        var ret = 0;
        foreach (var card in loyaltyCards) {
            foreach(var credit in card.itemCredits) {
                if (credit.itemNameId == id) {
                    ret += credit.amount;
                    if (credit.unlimitedAmount) {
                        return true;
                    }
                }
            }
        }
        return ret > amountInCart;
    }

    [JsonConstructor]
    public AuthenticatedUser(string id, bool verified, List<AuthUserCard_Loyalty> loyaltyCards, List<AuthUserCard_Credit> creditCards)
    {
        this.id = id;
        this.verified = verified;
        // Null lists become empty ones, so every loop and Count in this class can run without a
        // null check.
        this.loyaltyCards = loyaltyCards ?? new();
        this.creditCards = creditCards ?? new();
    }

    /// <summary>
    /// Private, so the test account is reachable only through testUser; it has three credit cards
    /// and two loyalty cards with no credits.
    /// </summary>
    AuthenticatedUser()
    {
        this.id = "Test User";
        this.isTestUser = true;
        this.verified = true;
        this.creditCards = new()
        {
            new AuthUserCard_Credit( "Test Card", "Visa", 2164 ),
            new AuthUserCard_Credit( "Test Card", "Discover", 24 ),
            new AuthUserCard_Credit( "Test Card", "Master Card", 4682 ),

        };
        this.loyaltyCards = new()
        {
            new AuthUserCard_Loyalty( "000000000000T001", 100, new Points(0, 0), new(), new()),
            new AuthUserCard_Loyalty( "000000000000T002", 100, new Points(0, 0), new(), new()),
        };
    }
    /// <summary>
    /// Builds a fresh instance on every read, so changes made to one test user do not carry over to
    /// the next.
    /// </summary>
    static public AuthenticatedUser testUser { get { return new AuthenticatedUser(); } }
}
