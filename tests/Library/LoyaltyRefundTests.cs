/*
 * Builds a signed-in user from JSON with ticket and item credits of varied dates and limits. It
 * then checks how many redemptions are allowed, which credits are used up and in what order, and
 * how item credits match requested item ids. A changed copy with an unlimited title credit checks
 * how such a credit fills an order. The refund tests read a whole-transaction refund response and
 * check its totals, flags and display lines, including a notice that depends on the flags passed
 * in.
 */
using LanlaNex.API2.Purchase;
using LanlaNex.API2.Refund;
using LanlaNex.ScheduleData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests.Library;

public class LoyaltyRefundTests
{
    // 2020-01-01, 2021-01-01, 2100-01-01 and 2099-01-01 in milliseconds since 1970.
    const long Y2020 = 1577836800000, Y2021 = 1609459200000, Y2100 = 4102444800000, Y2099 = 4070908800000;

    /// <summary>
    /// Ticket credit 1 is general and valid until 2099, credit 2 only applies to one title, credit
    /// 3 expired in 2021, and credit 4 has no expiry but only becomes valid in 2099. Item credits
    /// 10 and 11 share item id 500 with different expiries, and credit 12 is unlimited for item
    /// 600.
    /// </summary>
    static readonly string UserJson = $$"""
    {"id":"u1","verified":true,"storedCreditCards":[{"cardIdForStorageCall":"c1","cardType":"Visa","last4":1111}],
     "loyaltyCards":[{"cardNumber":"L1","debitRemainingx100":1250,"points":{"ladderPoints":3,"spendablePoints":4},
       "ticketCredits":[
         {"id":1,"amount":2,"expired":{{Y2099}},"validAfter":{{Y2020}},"unlimitedAmount":false,"requiredTitle":null},
         {"id":2,"amount":1,"expired":{{Y2100}},"validAfter":0,"unlimitedAmount":false,"requiredTitle":"Dune"},
         {"id":3,"amount":5,"expired":{{Y2021}},"validAfter":0,"unlimitedAmount":false,"requiredTitle":null},
         {"id":4,"amount":5,"expired":0,"validAfter":{{Y2099}},"unlimitedAmount":false,"requiredTitle":null}],
       "itemCredits":[
         {"id":10,"amount":2,"expires":{{Y2099}},"validAfter":{{Y2020}},"unlimitedAmount":false,"itemName":"Popcorn","itemNameId":500},
         {"id":11,"amount":1,"expires":{{Y2100}},"validAfter":0,"unlimitedAmount":false,"itemName":"Popcorn","itemNameId":500},
         {"id":12,"amount":0,"expires":0,"validAfter":0,"unlimitedAmount":true,"itemName":"Soda","itemNameId":600}]}]}
    """;

    [Fact]
    public void L8_Loyalty_credits_limit_redemptions()
    {
        var user = JsonConvert.DeserializeObject<AuthenticatedUser>(UserJson)!;
        var credits = user.loyaltyCards[0].ticketCredits;
        // Millisecond timestamps are read back as DateTime values.
        Assert.Equal(new DateTime(2099, 1, 1), credits[0].expired);
        // Credit 4 has expired set to 0, so its isExpired is null; credit 3's 2021 date is already
        // past.
        Assert.Equal(new bool?[] { false, false, true, null }, credits.Select(c => c.isExpired));
        // Not valid yet, because validAfter lies in 2099.
        Assert.False(credits[3].isValid);

        // For the named title, the 1 from the title credit adds to the 2 from the general credit,
        // while expired and not-yet-valid credits add nothing. Any other title, or null, gets only
        // the 2.
        Assert.Equal(3, user.GetMaximumAvailableRedemptions("Dune"));
        Assert.Equal(2, user.GetMaximumAvailableRedemptions(null!));
        Assert.True(user.ContainsRedeemableTickets("Other"));
        // Two of the three cart tickets pass true. With 3 available for the title, one is left;
        // the 2 available for other titles are used up.
        var inCart = new List<AvailableTicket> { new(null!, true), new(null!, true), new(null!, false) };
        Assert.True(user.hasRedeemableTicketsLeft(inCart, "Dune"));
        Assert.False(user.hasRedeemableTicketsLeft(inCart, "Other"));

        // Three tickets for the title use the title credit 2 first and then credit 1 twice, one
        // adjust per ticket. Asking for 5 still gives only 3, the available total.
        Assert.Equal(new long[] { 2, 1, 1 }, user.GetRewardCreditAdjustsFromAmountAndTitle(3, "Dune").Select(a => a.CreditID));
        Assert.Equal(3, user.GetRewardCreditAdjustsFromAmountAndTitle(5, "Dune").Count);

        // Each matched request becomes one item adjust of amount 1, grouped by item rather than in
        // request order. Credit 11 is used before 10. Four requests for 500 exceed the 3
        // available, so 500 is listed for removal, while both 600 requests draw on the unlimited
        // credit 12.
        var items = user.GetRewardCreditsFromItemIDs(new List<long> { 500, 600, 500, 500, 500, 600 });
        Assert.Equal(new long[] { 11, 10, 10, 12, 12 }, items.creditList.Select(a => a.CreditID));
        Assert.All(items.creditList, a => Assert.Equal(("item", 1), (a.CreditType, a.ChangeAmount)));
        Assert.Equal(new long[] { 500 }, items.idsToRemove);
        // Credits on separate loyalty cards are pooled: the two requests for 700 take one credit
        // from each card, and nothing is removed.
        var twoCards = JsonConvert.DeserializeObject<AuthenticatedUser>("""
            {"id":"u2","verified":true,"loyaltyCards":[{"itemCredits":[{"id":20,"amount":1,"expires":0,"validAfter":0,"itemNameId":700}]},
              {"itemCredits":[{"id":21,"amount":1,"expires":0,"validAfter":0,"itemNameId":700}]}]}
            """)!.GetRewardCreditsFromItemIDs(new List<long> { 700, 700 });
        Assert.Equal(new long[] { 20, 21 }, twoCards.creditList.Select(a => a.CreditID));
        Assert.Empty(twoCards.idsToRemove);

        // Item 500 sums its usable credits to 2+1=3, while the unlimited credit reports 999.
        Assert.Equal(3, user.RedeemableAmount(500));
        Assert.Equal(999, user.RedeemableAmount(600));
        // The test expects false at exactly the redeemable count of 3, and true for 50 of the
        // unlimited item.
        Assert.False(user.isAvailableForRedemption(500, 3));
        Assert.True(user.isAvailableForRedemption(600, 50));
        // This adjust carries a change of -1, unlike the +1 adjusts above, and an item with no
        // credit gives null.
        Assert.Equal(-1, user.getCreditAdjustFromItemName(500).ChangeAmount);
        Assert.Null(user.getCreditAdjustFromItemName(700));
    }

    [Fact]
    public void Unlimited_ticket_credits_fill_the_order()
    {
        // The first replacement marks credit 2 unlimited. The second removes its old false flag so
        // that the key appears only once.
        var json = UserJson.Replace("\"id\":2,\"amount\":1,", "\"id\":2,\"amount\":1,\"unlimitedAmount\":true,").Replace("\"unlimitedAmount\":false,\"requiredTitle\":\"Dune\"", "\"requiredTitle\":\"Dune\"");
        var user = JsonConvert.DeserializeObject<AuthenticatedUser>(json)!;

        // An unlimited title credit allows 100 for that title and leaves other titles at 2.
        Assert.Equal(100, user.GetMaximumAvailableRedemptions("Dune"));
        Assert.Equal(2, user.GetMaximumAvailableRedemptions("Other"));
        // All four tickets for the title draw on the unlimited credit 2, while another title stops
        // at 2 from credit 1.
        Assert.Equal(new long[] { 2, 2, 2, 2 }, user.GetRewardCreditAdjustsFromAmountAndTitle(4, "Dune").Select(a => a.CreditID));
        Assert.Equal(new long[] { 1, 1 }, user.GetRewardCreditAdjustsFromAmountAndTitle(4, "Other").Select(a => a.CreditID));
    }

    /// <summary>
    /// The third refund method has no type; it is not listed in the display.
    /// </summary>
    const string RefundJson = """
    {"worked":true,"amountX100":4350,
     "refundSettings":{"refundsEnabled":true,"allowTicketFeeRefunds":true,"allowTransactionFeeRefunds":true,"allowConcessionRefunds":false,"allowTicketRefunds":true,"AllowRefundsBeforeTimeMintues":30},
     "refundItems":{"tickets":[{"perfId":7,"id":1,"amount":2,"pricex100":1500}],"concessions":[{"id":5,"amountX100":200,"priceX100":450}],
                    "fees":[{"id":6,"amountX100":100,"priceX100":150}],"taxes":[{"id":7,"amountX100":300,"priceX100":250}]},
     "nonRefundedItems":{},
     "refundMethods":[{"type":"credit","last4":"1111","refundAmountX100":1250},{"type":"gift","last4":"9999","refundAmountX100":3100},{"last4":"0000","refundAmountX100":5}]}
    """;

    [Fact]
    public void L9_Refund_check_reads_totals_and_formats_display()
    {
        Assert.Equal("""{"receiptNumber":"R-1","refundCheck":true}""", new Refund.Whole.Request("R-1", true).ToJson());

        var response = new Refund.Whole.Response(JObject.Parse(RefundJson));
        var items = response.refundedItems;
        // Tickets are 2 × 1500 = 3000 and concessions are 200/100 × 450 = 900, but the fee and tax
        // totals equal their prices of 150 and 250.
        Assert.Equal((3000, 900, 150, 250), (items.ticketTotal, items.concTotal, items.feeTotal, items.taxTotal));
        // An empty nonRefundedItems object counts as having no items.
        Assert.True(response.hasRefundedItems);
        Assert.False(response.hasNonRefundedItems);
        Assert.Equal(30, response.refundSettings.AllowRefundsBeforeTimeMintues);

        // Each typed method adds a name line with the last four digits, an amount line and a blank
        // line, and the total reads $43.50. With these flags no ineligible notice appears.
        Assert.Equal(new[] { "Details:", "", "   Credit: 1111", "   Amount: $12.50", "", "   Gift: 9999", "   Amount: $31.00", "",
            "Refund Total: $43.50", "Refund Transaction?" }, response.GetDisplayStrings(true, false, false));
    }

    [Fact]
    public void Refund_notice_follows_the_disabled_settings()
    {
        var response = new Refund.Whole.Response(JObject.Parse(RefundJson));
        const string notice = "This transaction contains some items that are ineligible for refund.";

        // The notice appears when the second or the third flag is true, but not when only the
        // first one is.
        Assert.Contains(notice, response.GetDisplayStrings(false, true, false));
        Assert.Contains(notice, response.GetDisplayStrings(false, false, true));
        Assert.DoesNotContain(notice, response.GetDisplayStrings(true, false, false));

        // A failed response shows only the header and the closing question, even with every flag
        // set, and keeps its error code and message.
        var failed = new Refund.Whole.Response(JObject.Parse("""{"worked":false,"errorCode":3,"errorMessage":"too late"}"""));
        Assert.Equal(new[] { "Details:", "", "Refund Transaction?" }, failed.GetDisplayStrings(true, true, true));
        Assert.Equal((3, "too late"), (failed.errorCode, failed.errorMessage));
    }
}
