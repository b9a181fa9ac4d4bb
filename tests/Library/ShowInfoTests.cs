/*
 * Checks what ShowInfo derives from its JSON: seat asset lists, parent links and seat flags,
 * ticket totals and ordering, normalised settings, processor type codes and the text-message flags
 * written by System.Text.Json. The first test also expects deserializing the settings to pass its
 * version string to the shared TELSAVELVersionManager instance, which its last assertion reads
 * back.
 */
using LanlaNex.API2;
using LanlaNex.ScheduleData;
using Newtonsoft.Json;
using static LanlaNex.ScheduleData.ProccessorInfo;

namespace Tests.Library;

public class ShowInfoTests
{
    /// <summary>
    /// The second group lists the same tickets in reverse order and reuses asset 500, covering both
    /// the order-free ticket comparison and duplicate asset removal.
    /// </summary>
    const string Json = """
    {"type":"showinfo","backgroundAssetId":77,
     "Settings":{"showTicketTaxes":false,"allInTicketPricingEnabled":true,"earnConcPoints":true,"giftCardRedeem":false,
       "locationSalesLongitudeOverride":0,"locationSalesLatitudeOverride":40.5,"locationSalesRadiusMiles":0,
       "telsavelVersion":"SHOWINFO|2023.6.13010.0 1","ProcessorInfo":{"ccProcessor":7},
       "tipSettings":{"isEnabled":true,"suggestedPercents":[5,10,15,18,20,25,30]},
       "textMessageSettings":{"textOnOrderReady":true}},
     "Ticket":[
       {"ID":1,"Name":"child","PriceWOTax100":800,"Tax100":50,"LinkItemTaxX100":null},
       {"ID":2,"Name":"Adult","PriceWOTax100":1000,"Tax100":80,"LinkItemTaxX100":20,"IsBonus":true},
       {"ID":3,"Name":"Senior","PriceWOTax100":1050,"Tax100":50}],
     "Group":[
       {"Tickets":[1,2,3],"Seats":[{"ID":1,"x":10,"y":4,"w":25,"h":9,"assetID":500,"t":1},{"ID":2,"assetID":501,"t":4}]},
       {"Tickets":[3,2,1],"Seats":[{"ID":3,"assetID":500}]}]}
    """;

    [Fact]
    public void L3_ShowInfo_derives_seats_tickets_and_purchase_rules()
    {
        var info = JsonConvert.DeserializeObject<ShowInfo>(Json)!;

        // Asset 500 appears in both groups but is listed once, in first-seen order.
        Assert.Equal(new long[] { 500, 501 }, info.seatAssetIDs);
        Assert.True(info.allSeatsSameTickets);
        var seat = info.groups[0].seats[0];
        Assert.Same(info.groups[0], seat.parent);
        Assert.True(seat.isHandicapped);
        Assert.True(info.groups[0].seats[1].isCompanion);
        // The expected centres equal origin plus half the size rounded down: 10 + 25/2 = 22 and 4
        // + 9/2 = 8.
        Assert.Equal((22, 8), (seat.centerW, seat.centerH));

        // Adult totals price, tax and linked-item tax: 1000 + 80 + 20 = 1100.
        Assert.Equal(1100, info.tickets[1].TotalPrice);
        // Adult and Senior tie at 1100 (Senior is 1050 + 50), so name breaks the tie; child at 850
        // comes last.
        Assert.Equal(new[] { "Adult", "Senior", "child" },
            info.tickets.Order(new Ticket.TicketSortByPriceHighLow_Name()).Select(t => t.name));

        var settings = info.settings;
        // Expected to read as true although the JSON sends false.
        Assert.True(settings.showTicketTaxes);
        // Zero longitude override and zero radius come back null, while the non-zero latitude is
        // kept.
        Assert.Null(settings.locationSalesLongitudeOverride);
        Assert.Equal(40.5, settings.locationSalesLatitudeOverride);
        Assert.Null(settings.locationSalesRadiusMiles);
        Assert.True(settings.loyaltyEnabled);
        Assert.False(settings.giftEnabled);
        Assert.NotNull(settings.RefundSettings);
        Assert.Equal(CCProcessorType.Heartland, settings.ProcessorInfo!.cCProcessorType);
        // Seven suggested percents are expected to come back as a row of five and a row of two.
        Assert.Equal(new[] { 5, 2 }, settings.tipSettings.getFormattedPercents().Select(r => r.Length));
        Assert.True(settings.textMessageSettings!.TextOnOrderReady);
        Assert.False(settings.textMessageSettings.TextOnPurchase);
        Assert.True(LanlaNex.Version.TELSAVELVersionManager.Instance.IsFeatureEnabled("SHOWINFO",
            LanlaNex.Version.TELSAVELVersionManager.VersionRestrictedFeature.Refunds));
    }

    [Fact]
    public void Groups_with_other_tickets_are_not_the_same()
    {
        var differentLength = JsonConvert.DeserializeObject<ShowInfo>("""{"Group":[{"Tickets":[1,2],"Seats":[]},{"Tickets":[1],"Seats":[]}]}""")!;
        var differentSet = JsonConvert.DeserializeObject<ShowInfo>("""{"Group":[{"Tickets":[1,2],"Seats":[]},{"Tickets":[1,3],"Seats":[]}]}""")!;
        // With no Group key at all, the comparison still reports true and the asset list is empty
        // rather than null.
        var none = JsonConvert.DeserializeObject<ShowInfo>("""{"type":"x"}""")!;

        Assert.False(differentLength.allSeatsSameTickets);
        Assert.False(differentSet.allSeatsSameTickets);
        Assert.True(none.allSeatsSameTickets);
        Assert.Empty(none.seatAssetIDs);
    }

    [Theory]
    [InlineData(-1, CCProcessorType.NotConfigured)]
    [InlineData(6, CCProcessorType.Unknown)]
    [InlineData(17, CCProcessorType.Heartland_PAX)]
    [InlineData(18, CCProcessorType.Unknown)]
    public void Processor_codes_map_to_types(int code, CCProcessorType expected)
    {
        // Only the first constructor argument varies; codes with no mapping, such as 6 and 18,
        // give Unknown, and -1 gives NotConfigured.
        Assert.Equal(expected, new ProccessorInfo(code, null, null, null, false, false, false, false, null).cCProcessorType);
    }

    [Fact]
    public void Text_message_settings_write_each_flag_under_its_own_name()
    {
        // IncludeFields makes System.Text.Json write public fields, which it skips by default.
        var options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        Assert.Equal("""{"textOnPurchase":false,"textOnOrderReady":true}""",
            System.Text.Json.JsonSerializer.Serialize(new TextMessageSettings(textOnOrderReady: true), options));
    }
}
