/*
 * Checks request and response models for cart mode fee waivers and their expiry, a concession menu
 * with modifiers and pickup questions, seat delivery prefill, gift and loyalty cards, card type
 * detection, pay-at-counter codes, seat locks, sales tax, and card page and token messages. Most
 * tests either serialize a model and compare the exact JSON text, or parse fixed JSON and compare
 * fields, so property names, their order and null handling are all pinned. Several models are read
 * with both Newtonsoft.Json and System.Text.Json to show that the two parsers agree.
 */
using System.Text.Json.Nodes;
using LanlaNex.API2.Concession;
using LanlaNex.API2.Gift;
using LanlaNex.API2.PayAtCounter;
using LanlaNex.API2.Purchase;
using LanlaNex.API2.Purchase.SecureCreditCards;
using LanlaNex.API2.ReservedSeats;
using LanlaNex.API2.SeatDeliveryPickup;
using LanlaNex.Credit_Cards.Heartland;
using LanlaNex.Credit_Cards.Utilities;
using LanlaNex.Credit_Cards.WorldPay;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using STJ = System.Text.Json.JsonSerializer;

namespace Tests.Library;

public class RequestsTests
{
    [Fact]
    public void L10_Cart_mode_waives_fees_until_it_expires()
    {
        // The expiry check uses the real clock in Unix seconds, so request times are set relative
        // to now.
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var fresh = new CartMode.Request("h1", now - 600);
        Assert.Equal($$"""{"cartModeHash":"h1","cartModeUnix":{{now - 600}}}""", fresh.ToJson());

        const string json = """{"valid":true,"expiryMinutes":30,"isTicketFeeWaved":true,"isTranFeeWaved":true,"isMinTranFeeWaved":true,"isGiftTranFeeWaved":true,"isVirtualGiftFeeWaved":true,"isPhysicalGiftFeeWaved":true}""";
        var response = new CartMode.Response(JObject.Parse(json));
        // Straight after parsing, the waiver flags read false even though the JSON sets them; they
        // show only after updateFromRequest.
        Assert.False(response.isTicketFeeWaved);
        // A request made 600 seconds (10 minutes) ago lies inside the 30-minute expiry.
        response.updateFromRequest(fresh);
        Assert.True(response.isValid);
        Assert.True(response.allFeesWaved);
        Assert.Equal("h1", response.hash);

        var expired = new CartMode.Response(JObject.Parse(json));
        // 1860 seconds is 31 minutes, one past the expiry, so the response turns invalid and
        // reports no waivers.
        expired.updateFromRequest(new CartMode.Request("h2", now - 1860));
        Assert.False(expired.isValid);
        Assert.False(expired.partialFeesWaved);

        // Only the ticket fee waiver is set and the others are null, so fees count as partly but
        // not fully waived.
        var partial = new CartMode.Response(true, 30, null, true, null, null, null, null);
        partial.updateFromRequest(fresh);
        Assert.True(partial.isValid && partial.partialFeesWaved && !partial.allFeesWaved);
    }

    /// <summary>
    /// Popcorn has a graphic hash and a cook time, while item 501 has neither. The first modifier
    /// needs exactly one of two subs. The second has selectAll, a minimum and maximum of 2, and one
    /// sub with an empty options list. The pickup method asks two questions before purchase, only
    /// one of them required, and one required question later.
    /// </summary>
    const string MenuJson = """
    {"type":"menu","groups":[{"name":"Snacks","items":[{"id":500,"pricex100":450,"displayName":"Popcorn","graphic":"abc","cooktimeSecs":60},{"id":501,"pricex100":300}]}],
     "Modifiers":[{"itemId":500,"min":1,"max":1,"displayText":"Size","subs":[
        {"itemId":500,"subId":1,"displayText":"Small","options":[1],"cooktimeSecs":30},
        {"itemId":500,"subId":2,"displayText":"Large","extraPricex100":150,"options":[70],"cooktimeSecs":90}]},
       {"itemId":500,"min":2,"max":2,"selectAll":true,"subs":[{"subId":3,"options":[]}]}],
     "pickupMethods":{"pickupRadiusMiles":1.5,"methods":[{"dbId":4,"name":"Seat","Questions":[
        {"question":"Seat?","required":true,"dbId":9,"askBeforePurchase":true},
        {"question":"Notes","required":false,"dbId":10,"askBeforePurchase":true},
        {"question":"Later","required":true,"dbId":11,"askBeforePurchase":false}]}]}}
    """;

    [Fact]
    public void L11_Concession_menu_options_choices_and_pickup_questions()
    {
        var menu = JsonConvert.DeserializeObject<ConcessionMenu>(MenuJson)!;
        var popcorn = menu.groups[0].items[0];
        // The image address is built from the graphic hash, and an item with no hash gives null.
        Assert.Equal("https://app.cinema-host.example/schedules/graphics/abc_200_100_85.jpg", popcorn.getConcImageFromHash);
        Assert.Null(menu.groups[0].items[1].getConcImageFromHash);
        // Clone keeps the item's cook time.
        Assert.Equal(60, ConcessionItem.Clone(popcorn).cooktimeSecs);

        var size = menu.modifiers[0];
        // With min and max both 1 the modifier is a single choice. The second modifier, with
        // selectAll and min and max of 2, counts as no choice.
        Assert.True(size.isSingleChoice);
        Assert.False(size.isNoChoice);
        Assert.True(menu.modifiers[1].isNoChoice);
        var (small, large) = (size.subs[0], size.subs[1]);
        // GetCookTime reads the sub's own 90 seconds, not the parent item's 60.
        Assert.Equal(90, large.GetCookTime);
        // These flags come from each sub's options list, so the expected values pin how that list
        // is read.
        Assert.True(small.isSelected && small.isInitiallySelected && !small.isSpecialItem);
        Assert.True(!large.isSelected && large.isSpecialItem && large.hideInRegister && large.disableRewardRedemption && !large.notFreeParentReward);
        // A sub with an empty options list is not selected at the start, even under selectAll.
        Assert.False(menu.modifiers[1].subs[0].isInitiallySelected);

        // The large sub is selected before cloning to show that Clone resets selection, copies
        // price and cook time, and gives the copy its own options list.
        large.isSelected = true;
        var copy = ConcessionModifier.Clone(size);
        Assert.NotSame(large.options, copy.subs[1].options);
        Assert.False(copy.subs[1].isSelected);
        Assert.Equal((150, 90), (copy.subs[1].extraPricex100, copy.subs[1].GetCookTime));

        var method = menu.pickupInfo.pickupMethods[0];
        // Only questions asked before purchase are listed, in menu order: 9 and 10 but not 11.
        Assert.Equal(new long[] { 9, 10 }, method.BeforePurchaseQuestions.Select(q => q.id));
        // The check returns an error text until every required before-purchase question has a
        // non-blank answer, and null after that; an answer of spaces still fails.
        Assert.Equal("Please fill out all required pickup questions.", method.isValidBeforeQuestions);
        method.questions[0].answer = "  ";
        Assert.NotNull(method.isValidBeforeQuestions);
        method.questions[0].answer = "H12";
        Assert.Null(method.isValidBeforeQuestions);

        // Each response sends the question id and its answer as value.
        var checkIn = new CheckIn.Request(4, 123456, method.questions.Take(1).Select(q => new CheckIn.QuestionResponse(q)).ToList());
        Assert.Equal("""{"pickupMethodId":4,"barCodePickupNumber":123456,"questionResponses":[{"id":9,"value":"H12"}]}""", JsonConvert.SerializeObject(checkIn));
        // A missing question's dbId is read into id.
        var missing = JsonConvert.DeserializeObject<CheckIn.Response>("""{"worked":false,"missingQuestions":[{"question":"Later","dbId":11,"required":true}]}""")!;
        Assert.Equal(11, missing.missingQuestions.Single().id);
    }

    [Fact]
    public void L12_Seat_delivery_prefill_requests_and_responses()
    {
        var method = JsonConvert.DeserializeObject<ConcessionMenu>(MenuJson)!.pickupInfo.pickupMethods[0];
        var prefill = new PreFillPickup.PrefillMethod(method);
        // The prefill is built from the menu's pickup method and then answered as a seat would be.
        prefill.questions[0].answer = "H12";

        Assert.Equal("""{"seatId":"S-1"}""", new PreFillPickup.Lookup_Request("S-1").ToJson());
        var saved = new PreFillPickup.Save_Request("S-1", prefill).ToJson();
        // Only the start of the saved JSON is pinned, down to the first question's fields.
        Assert.StartsWith("""{"id":"S-1","method":{"pickupId":4,"isImmediate":true,"questions":[{"id":9,"answer":"H12","isEditable":false,"displayQuestion":true,"isPhonePrompt":false}""", saved);

        // Feeding the saved method back in as storedInfo checks that lookup reads what save wrote.
        // All three questions return, and an unanswered one comes back as an empty string.
        var lookup = new PreFillPickup.Lookup_Response(JObject.Parse("{\"exists\":true,\"storedInfo\":" + JObject.Parse(saved)["method"] + "}"));
        Assert.True(lookup.exists);
        Assert.Equal((4L, 3, "H12", ""), (lookup.storeInfo!.pickupId, lookup.storeInfo.questions.Count, lookup.storeInfo.questions[0].answer, lookup.storeInfo.questions[1].answer));
        // exists without storedInfo gives a null storeInfo, and a method without questions gives
        // an empty list.
        Assert.Null(new PreFillPickup.Lookup_Response(JObject.Parse("""{"exists":true}""")).storeInfo);
        Assert.Empty(new PreFillPickup.PrefillMethod(JObject.Parse("""{"pickupId":4}""")).questions);

        var result = new PreFillPickup.Save_Response(JObject.Parse("""{"worked":false,"errorMessage":"no seat"}"""));
        // ToJson writes errorMessage before worked.
        Assert.Equal("""{"errorMessage":"no seat","worked":false}""", result.ToJson());
    }

    [Fact]
    public void L13_Gift_card_balance_registration_and_config()
    {
        var balance = JsonConvert.DeserializeObject<CheckBalanceReponse>("""
            {"cardExists":true,"debitRemainingx100":2550,"IsRegistered":true,"points":{"ladderPoints":1,"spendablePoints":2},
             "itemCredits":[{"id":10,"amount":1,"expires":4102444800000,"itemNameId":500}],"ticketCredits":[],
             "registration":{"exists":true,"firstName":"Ann","phones":["555-0100"],"addresses":[{"address1":"1 Main St","type":1,"id":3}]}}
            """)!;
        Assert.Equal((2550, true, 2), (balance.debitRemainingx100, balance.isRegistered, balance.points.spendablePoints));
        // An expiry in milliseconds reads back as 1 Jan 2100.
        Assert.Equal(new DateTime(2100, 1, 1), balance.itemCredits[0].expires);

        var registration = balance.registration;
        registration.lastName = "Lee";
        registration.dob = new DateTime(1990, 5, 1);
        // Fields edited on the parsed registration must show up in the register body, which takes
        // the card number as its argument.
        var body = JObject.Parse(registration.ToJSON_Register("6000"));
        // Phones go out under updatePhoneNumbers, and each address keeps its id.
        Assert.Equal(("6000", "Ann", "Lee", "555-0100", 3L), (body["cardNumber"]!.Value<string>(), body["firstName"]!.Value<string>(),
            body["lastName"]!.Value<string>(), body["updatePhoneNumbers"]![0]!.Value<string>(), body["addresses"]![0]!["id"]!.Value<long>()));
        Assert.Equal(new DateTime(1990, 5, 1), body["DOB"]!.Value<DateTime>());
        // The address type and the unset middle name are left out of the body.
        Assert.Null(body["addresses"]![0]!["type"]);
        Assert.Null(body["middleName"]);
        // A response without worked reads as false.
        Assert.False(new CardRegistration.RegisterResponse(JObject.Parse("""{"message":"x"}""")).worked);
        // With System.Text.Json, a null doNotEmail reads as false.
        var read = STJ.Deserialize<CardRegistration>("""{"exists":true,"firstName":"Ann","doNotEmail":null,"id":5}""")!;
        Assert.Equal(("Ann", false), (read.firstName, read.doNotEmail));

        // The DOB text is written exactly as it was given.
        var loyalty = STJ.Serialize(new RegisterLoyalty(null!, "6000", "Ann", "Lee", "1 Main", null!, "Springfield", "IL", "12345", "r1", "a@example.com", "1990-05-01", true));
        Assert.Contains("\"DOB\":\"1990-05-01\"", loyalty);
        Assert.True(STJ.Deserialize<RegisterLoyaltyResponse>("""{"worked":true,"message":"ok"}""")!.worked);

        const string config = """{"virtual":{"enabled":true,"customAmounts":[1000,2500]},"physical":{"enabled":false},"transaction":{"fee":100,"maxQuant":5},"shippingTypes":[{"name":"Mail","price":300}]}""";
        var gift = JsonConvert.DeserializeObject<OnlineGiftConfig>(config)!;
        // The shipping price lands in pricex100, and loyalty registration reads false when it is
        // absent.
        Assert.Equal((false, 300, 5), (gift.enableOnlineLoyaltyRegistration, gift.shippingTypes[0].pricex100, gift.transactionConfig.maxQuant));
        // Renaming any one of the four sections makes deserialization throw, so each of them is
        // required.
        foreach (var section in new[] { "\"virtual\"", "\"physical\"", "\"transaction\"", "\"shippingTypes\"" })
            Assert.ThrowsAny<ArgumentNullException>(() => JsonConvert.DeserializeObject<OnlineGiftConfig>(config.Replace(section, "\"other\"")));
    }

    /// <summary>
    /// Spaces in the number are ignored. Range edges are pinned: 622126 and 622925 get the same
    /// names as the 6011 case while 622926 is unknown, and 222100 and 272099 get the 5500 case's
    /// names while 272100 is unknown. A number starting 2500 also matches.
    /// </summary>
    [Theory]
    [InlineData("4111 1111 1111 1111", "Visa", "Visa")]
    [InlineData("3714 496353 98431", "Amex", "American Express")]
    [InlineData("3530111333300000", "??", "Unknown")]
    [InlineData("6011000990139424", "Disc", "Discover")]
    [InlineData("6221260000000000", "Disc", "Discover")]
    [InlineData("6229250000000000", "Disc", "Discover")]
    [InlineData("6229260000000000", "??", "Unknown")]
    [InlineData("2221000000000009", "M/C", "MasterCard")]
    [InlineData("2720990000000000", "M/C", "MasterCard")]
    [InlineData("2500000000000001", "M/C", "MasterCard")]
    [InlineData("2721000000000000", "??", "Unknown")]
    [InlineData("5500 0000 0000 0004", "M/C", "MasterCard")]
    public void L14_Card_types_follow_their_number_ranges(string number, string shortName, string longName)
    {
        // true asks for the short name and false for the long one.
        Assert.Equal(shortName, DetectCardType.FindCardTypeByNumber(number, true));
        Assert.Equal(longName, DetectCardType.FindCardTypeByNumber(number, false));
    }

    [Fact]
    public void Accepted_card_types_match_their_letters()
    {
        // The letters list the accepted types. An unknown number passes when o is listed, and a
        // null list accepts nothing.
        Assert.True(DetectCardType.isAcceptedCreditCardType("4111111111111111", "VM"));
        Assert.False(DetectCardType.isAcceptedCreditCardType("371449635398431", "vm"));
        Assert.True(DetectCardType.isAcceptedCreditCardType("9999", "o"));
        Assert.False(DetectCardType.isAcceptedCreditCardType("4111111111111111", null!));
    }

    [Fact]
    public void L15_Pay_at_counter_code()
    {
        Assert.Equal("""{"cardData":"L1","jwt":"j"}""", new GetPayAtCounterCode.Request("L1", "j").ToJson());
        // An empty card string is left out of the JSON, while a null jwt is written as null.
        Assert.Equal("""{"jwt":null}""", new GetPayAtCounterCode.Request("", null!).ToJson());
        var response = new GetPayAtCounterCode.Response(JToken.Parse("""{"verified":true}"""));
        // A missing paycode reads as N/A.
        Assert.Equal(("N/A", true), (response.paycode, response.verified));
    }

    [Fact]
    public void L16_Seat_lock_and_seat_check()
    {
        var packet = new SeatLockPacket("lock-1", new List<SeatLockPacket.SeatLock> { new(7001, 88) }, null);
        // A null unlock list is written as null.
        Assert.Equal("""{"lock":{"lockId":"lock-1","seats":[{"perfId":7001,"seatId":88}]},"unlock":null}""", JsonConvert.SerializeObject(packet));
        // Passing an empty list still creates an unlocker.
        Assert.NotNull(new SeatLockPacket("l", null, new()).unlocker);

        // Seat ids are written under the key Id.
        Assert.Equal("""{"perfId":7001,"placeId":3,"seats":[{"Id":88}]}""", JsonConvert.SerializeObject(new SeatCheck(7001, 3, new() { new(88) })));
        var failed = JsonConvert.DeserializeObject<SeatCheckResponse>("""{"success":false,"reason":"single seat","violators":[87,89]}""")!;
        Assert.Equal(new long[] { 87, 89 }, failed.violators);
        // Missing violators give an empty list, not null.
        Assert.Empty(JsonConvert.DeserializeObject<SeatCheckResponse>("""{"success":true}""")!.violators);
    }

    [Fact]
    public void L17_Sales_tax_check_from_both_parsers()
    {
        const string json = """{"salesTax":3.25,"details":{"concessionTaxx100":120,"ticketTaxx100":205},"percentFeeTotalx100":75,"authenticatedUsers":[{"id":"u1","verified":true}]}""";
        var node = new SalesTaxCheckResponse(JsonNode.Parse(json));
        var newtonsoft = JsonConvert.DeserializeObject<SalesTaxCheckResponse>(json)!;

        // Both readers agree, and the Taxx100 keys in details land in concessionTax and ticketTax.
        Assert.Equal((3.25m, 120, 205, 75), (node.salesTax, node.details.concessionTax, node.details.ticketTax, node.percentFeeTotalx100));
        Assert.Equal((3.25m, 120, 205, 75), (newtonsoft.salesTax, newtonsoft.details.concessionTax, newtonsoft.details.ticketTax, newtonsoft.percentFeeTotalx100));
        // The node constructor leaves authenticatedUsers empty, while Newtonsoft.Json fills it in.
        Assert.Empty(node.authenticatedUsers);
        Assert.Equal("u1", newtonsoft.authenticatedUsers.Single().id);

        // A null node gives zeros and a non-null details object.
        var empty = new SalesTaxCheckResponse((JsonNode?)null);
        Assert.Equal((0m, 0, 0), (empty.salesTax, empty.details.ticketTax, empty.percentFeeTotalx100));
    }

    [Fact]
    public void L18_Card_page_and_token_requests()
    {
        // The request type is fixed as verifyToken, and the captcha is nested inside eventPacket.
        var verify = JObject.Parse(JsonConvert.SerializeObject(new VerifyToken.Request("1 Main", "12345", "123", "single-use", "captcha")));
        Assert.Equal(("verifyToken", "single-use", "captcha", "1 Main"), (verify["requestType"]!.Value<string>(), verify["token"]!.Value<string>(),
            verify["eventPacket"]!["token"]!.Value<string>(), verify["billingStreet"]!.Value<string>()));
        var approved = JsonConvert.DeserializeObject<VerifyToken.Response>("""{"wasApproved":true,"passedAvs":false,"avsResult":2,"passedCVV":true,"chargeToken":"ct"}""")!;
        // An avsResult of 2 reads as FailedZip.
        Assert.Equal((VerifyToken.Response.AVSResult.FailedZip, "ct"), (approved.avsResult, approved.chargeToken));

        // The amount and display settings are nested under creditCardPageRequest, and the captcha
        // under eventPacket.
        var page = JsonNode.Parse(STJ.Serialize(new RequestSecureCreditCardPage_WorldPay(1250, "Ann", "1 Main", "12345", true, "https://done", "https://fail", new(pageTitle: "Checkout"), "captcha")))!;
        Assert.Equal(1250, (int)page["creditCardPageRequest"]!["chargeAmountx100"]!);
        Assert.Equal("Checkout", (string)page["creditCardPageRequest"]!["displaySettings"]!["pageTitle"]!);
        Assert.Equal("captcha", (string)page["eventPacket"]!["token"]!);
        Assert.Equal("""{"verifySecurePayment":{"paymentId":"p-1"}}""", STJ.Serialize(new VerifyWorldPayPaymentRequest("p-1")));
        Assert.Contains("\"avsStreet\":\"1 Main\"", STJ.Serialize(new CreditCardPageRequest("creditCard", 100, "Ann", "1 Main", "12345", true, "a", "b")));

        var worldPay = STJ.Deserialize<VerifyWorldPayPaymentResponse>("""{"approved":true,"maskedCardNumber":"****1111","token":"t"}""")!;
        Assert.Equal((true, "****1111"), (worldPay.approved, worldPay.maskedCardNumber));
        // Both parsers map the details key to paymentDetails.
        var heartland = JsonConvert.DeserializeObject<HeartlandPaymentResponse>("""{"paymentReference":"r","details":{"cardLast4":"1111","expiryMonth":"04"}}""")!;
        Assert.Equal("04", heartland.paymentDetails.expiryMonth);
        Assert.Equal("04", STJ.Deserialize<HeartlandPaymentResponse>("""{"paymentReference":"r","details":{"cardLast4":"1111","expiryMonth":"04"}}""")!.paymentDetails.expiryMonth);
        // A reason with a null code reads as unknown, and a null reasons list becomes empty.
        var error = new HeartlandPaymentError(true, new() { new(null!, "declined") });
        Assert.Equal(("unknown", "declined"), (error.reasons[0].code, error.reasons[0].message));
        Assert.Empty(new HeartlandPaymentError(true, null!).reasons);
    }
}
