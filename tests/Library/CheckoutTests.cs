/*
 * Checks the JSON that PurchaseData.ToJson writes for a checkout. It covers which keys each part
 * and each payment kind writes, and which unset values are left out or written as null. It also
 * reads a purchase reply with nested errors and checks how a Customer takes its names and details
 * from a FirebaseUser.
 */
using LanlaNex.API2.Gift;
using LanlaNex.API2.Purchase;
using LanlaNex.Firebase;
using LanlaNex.Recaptcha;
using Newtonsoft.Json.Linq;

namespace Tests.Library;

public class CheckoutTests
{
    /// <summary>
    /// Wraps one payment in otherwise empty PurchaseData and returns its written JSON object, so
    /// each payment kind can be checked on its own.
    /// </summary>
    static JObject Written(Payment payment)
    {
        var json = new PurchaseData(new PurchaseInfo(null, null, null, null, null, null!), null!, payments: new List<Payment> { payment }).ToJson();
        return (JObject)JObject.Parse(json)["payments"]![0]!;
    }

    [Fact]
    public void L7_Checkout_request_writes_every_part()
    {
        // One customer with a physical and a virtual gift, an item with one sub-item, and a plain
        // and a reserved ticket.
        var customer = new Customer("Ann", "Lee", "ann@example.com", "555-0100",
            gifts: new List<GiftPurchase>
            {
                new(2500, new PhysicalGiftPurchase("mail", new Address("Bo", "Ray", "1 Main St", city: "Springfield", postal: "12345"), "Bo", "Ann", "Enjoy", 150), 300),
                new(1000, new VirtualGiftPurchase("ann@example.com", "Cy", "Ann", "Hi", 0), 0, "6000111122223333"),
            },
            items: new List<ItemPurchase> { new(11, 11, 100, 450, "no ice", new List<ItemPurchase> { new(12, 12, 100, 50) }) },
            tickets: new List<TicketPurchase> { new(7001, 3, 1, 150, 2), new ReservedTicketPurchase(7001, 3, 2, 150, 1, 88) });
        var purchase = new Purchase(4, 1718000000, new List<Customer> { customer },
            new List<CartPickupQuestion> { new("Seat?", "H12", 9) },
            new NotificationInformation("555-0100", null, new OrderNotificationSettings(true)), "trk-1");
        var data = new PurchaseData(
            new PurchaseInfo("10.0.0.2", "dev-1", 40.5, null, "trk-1", new PickupInfo(new List<string> { "visa-1111" }), "hash", 1718000000),
            EventPacket.FromToken("captcha"),
            new List<Purchase> { purchase },
            new List<Payment> { new StoredPayement(3000, "pay-1"), GiftPayment.CreateSwipedGift(500, "QkFTRTY0") },
            new List<LoyaltyPoints> { new AutoPoints("L1"), new LadderPoints("L1", 20), new SpendablePoints("L1", 5) },
            new Adjust(0, 150),
            new List<AuthenticatedUser_Request> { new("jwt-1") },
            new List<RewardCreditAdjust> { new(RewardCreditAdjust.CreditAdjustType.ticket, 42, 1) });

        var json = JObject.Parse(data.ToJson());

        var info = json["purchaseInfo"]!;
        Assert.Equal("visa-1111", info["pickupInfo"]!["creditCards"]![0]!.Value<string>());
        // Assert.Null on a JObject index means the key is absent. The null longitude is left out,
        // whereas a null pickupInfo in a later test is written as explicit JSON null.
        Assert.Null(info["longitude"]);
        Assert.Equal(40.5, info["latitude"]!.Value<double>());
        // EventPacket.FromToken sets the expected action to SUBMIT.
        Assert.Equal("SUBMIT", json["eventPacket"]!["expectedAction"]!.Value<string>());

        var buyer = json["purchases"]![0]!["customers"]![0]!;
        var physical = buyer["gifts"]![0]!;
        // The physical gift writes no shippingx100 key.
        Assert.Null(physical["shippingx100"]);
        Assert.Equal("mail", physical["giftData"]!["deliveryType"]!.Value<string>());
        Assert.Equal("1 Main St", physical["giftData"]!["address"]!["address1"]!.Value<string>());
        Assert.Equal("ann@example.com", buyer["gifts"]![1]!["giftData"]!["email"]!.Value<string>());
        Assert.Equal(12, buyer["items"]![0]!["subItem"]![0]!["itemId"]!.Value<long>());
        Assert.Equal(88, buyer["tickets"]![1]!["seatId"]!.Value<long>());
        // Only the reserved ticket writes seatId; the plain ticket leaves the key out.
        Assert.Null(buyer["tickets"]![0]!["seatId"]);
        Assert.True(json["purchases"]![0]!["notificationInformation"]!["orderSettings"]!["sendReadyForPickup"]!.Value<bool>());
        Assert.Equal("H12", json["purchases"]![0]!["pickupQuestions"]![0]!["answer"]!.Value<string>());

        // Each loyalty kind writes its own method string. AutoPoints writes amount as explicit
        // JSON null instead of leaving it out.
        Assert.Equal(new[] { "autoCalc", "specifyLadder", "specifySpenable" }, json["loyaltyPoints"]!.Select(p => p["method"]!.Value<string>()));
        Assert.Equal(JTokenType.Null, json["loyaltyPoints"]![0]!["amount"]!.Type);
        // Adjust(0, 150) writes only the fee, because the zero first value is left out.
        Assert.Equal("""{"tranFeex100":150}""", json["adjust"]!.ToString(Newtonsoft.Json.Formatting.None));
        Assert.Equal("jwt-1", json["authenticatedUsers"]![0]!["jwt"]!.Value<string>());
        // The credit type enum is written by name.
        Assert.Equal("ticket", json["RewardCreditAdjusts"]![0]!["CreditType"]!.Value<string>());
        // A swiped gift card writes its number under cardNumberBase64.
        Assert.Equal("QkFTRTY0", json["payments"]![1]!["cardNumberBase64"]!.Value<string>());

        // The reply is read with System.Text.Json. firstExceptionMessage gives the outer message,
        // and the nested "exception" key fills innerException.
        var reply = System.Text.Json.JsonSerializer.Deserialize<PurchaseResponse>("""{"receiptNumber":5,"code":3,"exception":{"code":1,"message":"declined","exception":{"code":2,"message":"card expired"}}}""")!;
        Assert.Equal(("declined", "card expired"), (reply.firstExceptionMessage, reply.exception!.innerException!.message));
    }

    [Fact]
    public void Each_payment_kind_writes_its_own_keys()
    {
        var card = Written(new NonSecurePayment(1250, "4111111111111111", 2030, 4, "012", "1 Main St", "12345", "Ann Lee"));
        Assert.Equal("012", card["cvv"]!.Value<string>());
        Assert.Equal("1 Main St", card["avsStreet"]!.Value<string>());
        // The street is written only under avsStreet; no key spelled avsSreet appears.
        Assert.Null(card["avsSreet"]);
        Assert.Equal("creditCardNonSecure", card["type"]!.Value<string>());

        // A manually entered gift card writes a plain cardNumber and no Base64 key.
        var manual = Written(GiftPayment.CreateManualGift(500, "6000", null!));
        Assert.Equal("6000", manual["cardNumber"]!.Value<string>());
        Assert.Null(manual["cardNumberBase64"]);

        var tipped = new HeartlandHostedPayment(900, "tok", "1111", "visa", "****1111", "123", "1 Main", "12345");
        // Setting the tip to null and then to 150 leaves tipAmountx100 at 150, so the last call
        // decides the value.
        tipped.updateTipAmount(null);
        tipped.updateTipAmount(150);
        var heartland = Written(tipped);
        Assert.Equal((150, "tok", "12345"), (heartland["tipAmountx100"]!.Value<int>(), heartland["token"]!.Value<string>(), heartland["billingPostal"]!.Value<string>()));

        // Each kiosk and WorldPay payment writes its one value under its own key.
        Assert.Equal("swipe", Written(new KioskNonSecureCCPayment(1, "swipe"))["cardSwipeData"]!.Value<string>());
        Assert.Equal("emv", Written(new KioskSecureCCPayment(1, "emv"))["emvAuthID"]!.Value<string>());
        Assert.Equal("wp", Written(new WorldPayHostedPayment(1, "wp"))["token"]!.Value<string>());
    }

    [Fact]
    public void Adjust_leaves_out_zero_and_null_and_purchase_leaves_out_unset_parts()
    {
        var json = JObject.Parse(new PurchaseData(new PurchaseInfo(null, null, null, null, null, null!), null!,
            new List<Purchase> { new() }, adjust: new Adjust(null, 0)).ToJson());

        // Both the null and the zero Adjust value are left out, leaving an empty object.
        Assert.Equal("{}", json["adjust"]!.ToString(Newtonsoft.Json.Formatting.None));
        // A null event packet is left out entirely.
        Assert.Null(json["eventPacket"]);
        Assert.Equal(JTokenType.Null, json["purchaseInfo"]!["pickupInfo"]!.Type);
        var purchase = (JObject)json["purchases"]![0]!;
        // An empty Purchase writes only these two keys, in this order.
        Assert.Equal(new[] { "customers", "pickupQuestions" }, purchase.Properties().Select(p => p.Name));
    }

    [Fact]
    public void Firebase_user_names_split_into_first_and_last()
    {
        // Builds a FirebaseUser where only the display name and email vary; uid, phone and the
        // other fields stay fixed.
        FirebaseUser User(string? name, string? email) => new("uid-1", name!, null!, email!, true, "555", false, null!, new(), "", "", "", null!, null!, "", "", new());

        // A two-word name splits into first and last name, and email stays null because the user
        // has none.
        var two = new Customer(User("Ann Lee", null));
        Assert.Equal(("Ann", "Lee", null), (two.firstName, two.lastName, two.email));

        var existing = new Customer("Old", "Name", "old@example.com");
        // A three-word name changes only firstName, to the first word, and leaves lastName as it
        // was. The existing email is kept, while uid and phone come from the user.
        existing.updateFromFirebaseUser(User("Ann Marie Lee", null));
        Assert.Equal(("Ann", "Name", "old@example.com", "uid-1", "555"), (existing.firstName, existing.lastName, existing.email, existing.firebaseUserID, existing.phone));
    }
}
