/*
 * Builds a purchase request body. PurchaseData gathers the purchase info, an optional event
 * packet, purchases, payments, loyalty points, an optional adjustment, authenticated users and
 * reward credit changes. Its ToJson streams all of these into one UTF-8 JSON string. Each nested
 * type writes itself through a ToJson call on the same shared JsonTextWriter, so the shown methods
 * each open and close exactly their own object, and the caller writes only the property name
 * before the call. A purchase holds customers, who hold gift, item and ticket lists, and gift data
 * may be the virtual subtype that carries a sender email. Constructors replace null lists with
 * empty ones, so serialization can iterate the lists without checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using LanlaNex.Recaptcha;
using LanlaNex.Extensions;
using LanlaNex.Firebase;

namespace LanlaNex.API2.Purchase {
    /// <summary>
    /// The top-level purchase request. Every value is fixed in the constructor. ToJson writes the
    /// keys explicitly, in an order that differs from the property declarations: eventPacket comes
    /// right after purchaseInfo, and loyaltyPoints comes before payments.
    /// </summary>
    public class PurchaseData {
        [JsonProperty("purchaseInfo")]
        public PurchaseInfo purchaseInfo { get; }

        // Purchases

        [JsonProperty("purchases")]
        public List<Purchase> purchases { get; }

        /// <summary>
        /// Each entry is a Payment subclass, such as a gift or hosted card payment, and each one
        /// writes its own shape through its ToJson override.
        /// </summary>
        [JsonProperty("payments")]
        public List<Payment> payments { get; }

        [JsonProperty("loyaltyPoints")]
        public List<LoyaltyPoints> loyaltyPoints { get; }


        [JsonProperty("adjust")]
        public Adjust? adjust { get; }

        /// <summary>
        /// Declared nullable even though the constructor parameter is not. ToJson leaves the key
        /// out entirely when this is null.
        /// </summary>
        [JsonProperty("eventPacket")]
        public EventPacket? eventPacket { get; }

        [JsonProperty("authenticatedUsers")]
        public List<AuthenticatedUser_Request> authenticatedUsers { get; }

        /// <summary>
        /// The key is capitalized to match the C# name, unlike the camel-case keys used elsewhere
        /// in this request.
        /// </summary>
        [JsonProperty("RewardCreditAdjusts")]
        public List<RewardCreditAdjust> RewardCreditAdjusts { get; }

        /// <summary>
        /// purchaseInfo and eventPacket are required arguments, and the other six default to null.
        /// Each null list becomes a new empty list, so an order with no loyalty points still writes
        /// "loyaltyPoints": []. adjust stays null when it is omitted.
        /// </summary>
        public PurchaseData(
            PurchaseInfo purchaseInfo,
            EventPacket eventPacket,
            List<Purchase>? purchases = null,
            List<Payment>? payments = null,
            List<LoyaltyPoints>? loyaltyPoints = null,
            Adjust? adjust = null,
            List<AuthenticatedUser_Request>? authenticatedUsers = null,
            List<RewardCreditAdjust>? RewardCreditAdjusts = null
            ) {
            this.purchaseInfo = purchaseInfo;
            this.eventPacket = eventPacket;
            this.purchases = purchases ?? new List<Purchase>();
            this.payments = payments ?? new List<Payment>();
            this.loyaltyPoints = loyaltyPoints ?? new List<LoyaltyPoints>();
            this.adjust = adjust;
            this.authenticatedUsers = authenticatedUsers ?? new List<AuthenticatedUser_Request>();
            this.RewardCreditAdjusts = RewardCreditAdjusts ?? new List<RewardCreditAdjust>();
        }

        /// <summary>
        /// Writes into a MemoryStream through a StreamWriter, and every nested ToJson shares this
        /// one JsonTextWriter. All of their output must therefore fall between the WriteStartObject
        /// and WriteEndObject calls made here.
        /// </summary>
        public string ToJson() {
            using (var ms = new System.IO.MemoryStream())
            using (var sw = new System.IO.StreamWriter(ms))
            using (var jw = new Newtonsoft.Json.JsonTextWriter(sw)) {
                jw.WriteStartObject();

                jw.WritePropertyName("purchaseInfo");
                // purchaseInfo is dereferenced without a null check, so a PurchaseData built with
                // a null purchaseInfo throws NullReferenceException at this point.
                purchaseInfo.ToJson(jw);          

                // The property name is written only together with its value. A name written on its
                // own would leave the writer waiting for a value and would corrupt the next
                // property.
                if (eventPacket != null) {
                    jw.WritePropertyName("eventPacket");
                    eventPacket?.ToJson(jw);
                }

                // PURCHASES
                jw.WritePropertyName("purchases");
                // This array is emitted even when no purchases were given, because the constructor
                // never leaves the list null.
                jw.WriteStartArray();
                purchases.ForEach(purchase => {
                    purchase.ToJson(jw);
                }
                );
                jw.WriteEndArray();

                // ALL LOYALTY POINTS
                jw.WritePropertyName("loyaltyPoints");
                jw.WriteStartArray();
                loyaltyPoints.ForEach(lp => {
                        lp.ToJson(jw);
                    }
                );
                jw.WriteEndArray();

                // PAYMENTS
                jw.WritePropertyName("payments");
                jw.WriteStartArray();
                // Dispatches to each Payment subclass override. A GiftPayment, for example, writes
                // either cardNumberBase64 or cardNumber depending on which factory created it.
                payments.ForEach(payInfo => {
                    payInfo.ToJson(jw);
                });
                jw.WriteEndArray();

                // Unlike the lists, adjust is left out entirely when it is null. When it is
                // present, Adjust.ToJson may still write an empty object if both of its amounts
                // are null or zero.
                if (adjust != null) {
                    jw.WritePropertyName("adjust");
                    adjust.ToJson(jw);
                }

                jw.WritePropertyName("authenticatedUsers");
                jw.WriteStartArray();
                authenticatedUsers.ForEach(au => {
                    au.ToJson(jw);
                }
                );
                jw.WriteEndArray();

                jw.WritePropertyName("RewardCreditAdjusts");
                jw.WriteStartArray();
                RewardCreditAdjusts.ForEach(rca => {
                    rca.ToJson(jw);
                }
                );
                jw.WriteEndArray();


                jw.WriteEndObject();
                // Flush pushes the text buffered in the JsonTextWriter and StreamWriter into the
                // MemoryStream. Reading ms before this call would return a truncated or empty
                // buffer.
                jw.Flush();
                // StreamWriter defaults to UTF-8 without a byte order mark, so decoding the bytes
                // as UTF-8 gives back exactly the JSON text that was written.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// Wraps one JWT string for the authenticatedUsers array. The property has no setter, so the
    /// JsonConstructor attribute is what lets Json.NET build an instance from a payload with a jwt
    /// key.
    /// </summary>
    public class AuthenticatedUser_Request   {
        [JsonProperty("jwt")]
        public string jwt { get; }

        [JsonConstructor]
        public AuthenticatedUser_Request(string jwt) {
            this.jwt = jwt;
        }

        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("jwt", jwt);
            jw.WriteEndObject();
        }
    }

    /// <summary>
    /// One change to a reward credit, identified by a type string and an ID, with the change amount
    /// passed through unchanged.
    /// </summary>
    public class RewardCreditAdjust {
        [JsonProperty("CreditType")]
        public string CreditType { get; }

        [JsonProperty("CreditID")]
        public long CreditID { get; }

        [JsonProperty("ChangeAmount")]
        public int ChangeAmount { get; }

        /// <summary>
        /// Used by Json.NET and by callers that already hold the type as a string. That string is
        /// stored without any check against the enum values.
        /// </summary>
        [JsonConstructor]
        public RewardCreditAdjust(string CreditType, long CreditID, int ChangeAmount) {
            this.CreditType = CreditType;
            this.CreditID = CreditID;
            this.ChangeAmount = ChangeAmount;
        }

        public enum CreditAdjustType { // These must match the web api
            item,
            ticket,
        }
        /// <summary>
        /// Maps the enum to its lowercase wire string. A value outside the two members, such as
        /// (CreditAdjustType)5, falls to the discard arm and stores an empty string.
        /// </summary>
        public RewardCreditAdjust(CreditAdjustType type, long CreditID, int ChangeAmount) {
            this.CreditType = type switch {
                CreditAdjustType.item => "item",
                CreditAdjustType.ticket => "ticket",
                _ => ""
            };
            this.CreditID = CreditID;
            this.ChangeAmount = ChangeAmount;
        }

        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("CreditType", CreditType);
            jw.WritePropertyNameAndValue("CreditID", CreditID);
            jw.WritePropertyNameAndValue("ChangeAmount", ChangeAmount);
            jw.WriteEndObject();
        }
    }

    public class Adjust {
        [JsonProperty("amountx100")]
        public int? amountx100 { get; }

        [JsonProperty("tranFeex100")]
        public int? tranFeex100 { get; }

        public Adjust(int? amountx100, int? tranFeex100) {
            this.amountx100 = amountx100;
            this.tranFeex100 = tranFeex100;
        }

        /// <summary>
        /// Leaves out each value that is null or zero. Adjust(0, 150) writes only tranFeex100 with
        /// 150, and Adjust(null, 0) writes an empty object.
        /// </summary>
        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();
            if ((amountx100 != null) && (amountx100 != 0)) {
                jw.WritePropertyNameAndValue("amountx100", amountx100);
            }
            if ((tranFeex100 != null) && (tranFeex100 != 0)) {
                jw.WritePropertyNameAndValue("tranFeex100", tranFeex100);
            }
            jw.WriteEndObject(); // object closed
        }
    }

    /// <summary>
    /// One purchase in the order: pickup details, the customers with their purchases, optional
    /// notification settings, pickup answers and a tracking ID.
    /// </summary>
    public class Purchase {
        [JsonProperty("pickupMethodId")]
        public long? pickupMethodId { get; }

        [JsonProperty("pickupTime")]
        public long? pickupTime { get; }

        [JsonProperty("customers")]
        public List<Customer> customers { get; }

        /// <summary>
        /// The only property here that can change after construction, through
        /// SetNotificationInformation.
        /// </summary>
        [JsonProperty("notificationInformation")]
        public NotificationInformation? notificationInformation { get; private set; }

        [JsonProperty("pickupQuestions")]
        public List<CartPickupQuestion>? pickupQuestions { get; }

        [JsonProperty("telsavelTrackingId")]
        public string? TelsavelTrackingId { get; }

        /// <summary>
        /// Every argument is optional. customers and pickupQuestions fall back to empty lists, and
        /// the other values stay null.
        /// </summary>
        public Purchase(
            long? pickupMethodId = null,
            long? pickupTime = null,
            List<Customer>? customers = null,
            List<CartPickupQuestion>? pickupQuestions = null,
            NotificationInformation? notificationInformation = null,
            string? telsavelTrackingId = null 
            ) {
            this.pickupMethodId = pickupMethodId;
            this.pickupTime = pickupTime;
            this.customers = customers ?? new List<Customer>();
            this.pickupQuestions = pickupQuestions ?? new List<CartPickupQuestion>();
            this.notificationInformation = notificationInformation;
            this.TelsavelTrackingId = telsavelTrackingId;
        }

        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            // Don't write these out if they aren't populated because they will error on the server side.
            if (pickupMethodId != null) {
                // pickupTime is written whenever pickupMethodId is set, even if pickupTime is
                // itself null. It is dropped when only pickupTime was given.
                jw.WritePropertyNameAndValue("pickupMethodId", pickupMethodId);
                jw.WritePropertyNameAndValue("pickupTime", pickupTime);
            }

            // The customers key is always written, as an empty array when the purchase has no
            // customers.
            jw.WritePropertyName("customers");
            jw.WriteStartArray(); // customers[] start
            customers?.ForEach(x => x.ToJson(jw));
            jw.WriteEndArray(); // customers[] end

            if (notificationInformation != null) { // Don't write this out if it isn't there IE dispatch.
                jw.WritePropertyName("notificationInformation");
                notificationInformation.ToJson(jw);
            }

            // pickupQuestions[]
            if (pickupQuestions != null) {
                // The constructor turns a null argument into an empty list, so this branch runs
                // for every instance and writes an empty array when no questions were given.
                jw.WritePropertyName("pickupQuestions");
                jw.WriteStartArray();
                pickupQuestions.ForEach(x =>
                    x.ToJson(jw)
                );
                jw.WriteEndArray();
            }

            if (TelsavelTrackingId != null) { // Don't write this out if it isn't there IE dispatch.
                jw.WritePropertyNameAndValue("telsavelTrackingId", TelsavelTrackingId);
            }

            jw.WriteEndObject(); // PurchaseObject end
        }

        /// <summary>
        /// Replaces the notification details after construction. Passing null makes ToJson leave
        /// the key out again.
        /// </summary>
        public void SetNotificationInformation(NotificationInformation newNotifyInfo) {
            notificationInformation = newNotifyInfo;
        }
    }

    /// <summary>
    /// Phone number, message and order settings for notifications. The fields are public and
    /// writable, so their values can change after construction.
    /// </summary>
    public class NotificationInformation {
        [JsonProperty("phoneNumber")]
        public string? PhoneNumber;
        [JsonProperty("purchaseMessage")]
        public string? PurchaseMessage;
        [JsonProperty("orderSettings")]
        public OrderNotificationSettings? OrderSettings;

        public NotificationInformation(
            string? phoneNumber,
            string? purchaseMessage,
            OrderNotificationSettings? orderSettings) {
            this.PhoneNumber = phoneNumber;
            this.PurchaseMessage = purchaseMessage;
            this.OrderSettings = orderSettings;
        }

        /// <summary>
        /// phoneNumber and purchaseMessage are handed to the Write extension whatever their value.
        /// orderSettings is the only key that is left out when null.
        /// </summary>
        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject(); // notification info opened
            jw.Write("phoneNumber", PhoneNumber);
            jw.Write("purchaseMessage", PurchaseMessage);
            if (OrderSettings != null) { // Make sure that there is an order setting
                jw.WritePropertyName("orderSettings");
                OrderSettings.ToJSON(jw);
            }
            jw.WriteEndObject(); // Notification info closed
        }
    }

    /// <summary>
    /// Holds a single flag. Its ToJSON method, spelled differently from the other ToJson methods,
    /// is the name NotificationInformation calls.
    /// </summary>
    public class OrderNotificationSettings {
        [JsonProperty("sendReadyForPickup")]
        public bool SendReadyForPickup;

        public OrderNotificationSettings(bool sendReadyForPickup) {
            this.SendReadyForPickup = sendReadyForPickup;
        }

        public void ToJSON(JsonTextWriter jw) {
            jw.WriteStartObject(); // order settings opened
            jw.Write("sendReadyForPickup", SendReadyForPickup);
            jw.WriteEndObject(); // order settings closed
        }
    }

    /// <summary>
    /// A pickup question with the customer's answer. All three keys are written on every call, and
    /// iD is written as a number.
    /// </summary>
    public class CartPickupQuestion {
        [JsonProperty("question")]
        public string? question { get; }

        [JsonProperty("answer")]
        public string? answer { get; }

        [JsonProperty("iD")]
        public long iD { get; }

        public CartPickupQuestion(string? question, string? answer, long iD) {
            this.question = question;
            this.answer = answer;
            this.iD = iD; 
        }

        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("question", question);
            jw.WritePropertyNameAndValue("answer", answer);

            jw.WritePropertyNameAndValue("iD", iD);

            jw.WriteEndObject();
        }
    }

    /// <summary>
    /// A buyer with contact details and the gifts, items and tickets bought for them. Every member
    /// has a public setter.
    /// </summary>
    public class Customer {
        [JsonProperty("firstName")]
        public string? firstName { get; set; }

        [JsonProperty("lastName")]
        public string? lastName { get; set; }

        [JsonProperty("email")]
        public string? email { get; set; }

        [JsonProperty("phone")]
        public string? phone { get; set; }

        [JsonProperty("gifts")]
        public List<GiftPurchase> gifts { get; set; }

        [JsonProperty("items")]
        public List<ItemPurchase> items { get; set; }

        [JsonProperty("tickets")]
        public List<TicketPurchase> tickets { get; set; }

        // Extremely important to inform the server that this customer has a firebase ID which will turn on atomic functions if needed.
        [JsonIgnore]
        public string? firebaseUserID { get; set; }

        /// <summary>
        /// Copies only the four contact fields. The new customer gets fresh empty purchase lists
        /// and no firebaseUserID, because the constructor it calls does not take one.
        /// </summary>
        public Customer getCloneWithoutPurchases() {
            return new Customer(firstName, lastName, email, phone);
        }

        /// <summary>
        /// Null purchase lists become empty lists so that ToJson can iterate them. firebaseUserID
        /// is left null.
        /// </summary>
        public Customer(
            string? firstName = null,
            string? lastName = null,
            string? email = null,
            string? phone = null,
            List<GiftPurchase>? gifts = null,
            List<ItemPurchase>? items = null,
            List<TicketPurchase>? tickets = null
            ) {
            this.firstName = firstName;
            this.lastName = lastName;
            this.email = email;
            this.phone = phone;
            this.gifts = gifts ?? new List<GiftPurchase>();
            this.items = items ?? new List<ItemPurchase>();
            this.tickets = tickets ?? new List<TicketPurchase>();
        }

        /// <summary>
        /// The display name is split on single spaces: "Ann Lee" gives first name Ann and last name
        /// Lee, and "Ann" sets only the first name. "Ann Marie Lee" gives first name Ann and leaves
        /// lastName at its previous value. Phone is replaced even when the user has none, while
        /// email is replaced only when present.
        /// </summary>
        public void updateFromFirebaseUser(FirebaseUser user) {
            if (user.DisplayName != null) {
                string[] names = user.DisplayName.Split(' ');
                this.firstName = names[0];
                if (names.Length == 2) {
                    this.lastName = names[1];
                }
            }
            this.phone = user.PhoneNumber;
            if (user.Email != null) {
                this.email = user.Email;
            }
            // This method is the only place firebaseUserID is set, and ToJson never writes it.
            this.firebaseUserID = user.Uid;
        }

        /// <summary>
        /// You need to ensure that the user data has actually loaded otherwise it will return this customer with the wrong data.
        /// </summary>
        /// <param name="user">Print user object from the Firebase object.</param>
        public Customer(FirebaseUser user) { // Set up from User Data From APP
            // Name
            // We need to parse display name into first and last
            // first name, last name = last name of display name.
            if (user.DisplayName != null) {
                // Uses the same name split as updateFromFirebaseUser. lastName stays null unless
                // there are exactly two parts, so a double space, as in "Ann  Lee", yields three
                // parts and no last name.
                string[] names = user.DisplayName.Split(' ');
                this.firstName = names[0];
                if (names.Length == 2) {
                    this.lastName = names[1];
                }
            }

            // Unlike updateFromFirebaseUser, this constructor copies email even when it is null
            // and never sets firebaseUserID.
            this.phone = user.PhoneNumber;
            this.email = user.Email;

            // Blank lists for purchase in case some were not already loaded.
            this.gifts = new List<GiftPurchase>();
            this.items = new List<ItemPurchase>();
            this.tickets = new List<TicketPurchase>();
        }

        /// <summary>
        /// Writes the four contact keys and three arrays, but not firebaseUserID. The lists have
        /// public setters, so a list set to null makes its ForEach call throw.
        /// </summary>
        public void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("firstName", firstName);
            jw.WritePropertyNameAndValue("lastName", lastName);
            jw.WritePropertyNameAndValue("email", email);
            jw.WritePropertyNameAndValue("phone", phone);

            jw.WritePropertyName("gifts");
            jw.WriteStartArray();
            gifts.ForEach(x => x.ToJson(jw));
            jw.WriteEndArray();

            jw.WritePropertyName("items");
            jw.WriteStartArray();
            items.ForEach(x => x.ToJson(jw));
            jw.WriteEndArray();

            jw.WritePropertyName("tickets");
            jw.WriteStartArray();
            tickets.ForEach(x => x.ToJson(jw));
            jw.WriteEndArray();

            jw.WriteEndObject();
        }
    }

    // GIFTS
    public class GiftPurchase {
        /// <summary>
        /// ToJson does not write this value, so it stays on the client object only.
        /// </summary>
        public Guid id;

        [JsonProperty("cardNumber")]
        public string? cardNumber { get; }

        [JsonProperty("amountx100")]
        public int amountx100 { get; }

        [JsonProperty("giftData")]
        public GiftPurchaseData giftData { get; }

        // THIS IS NOT A JSON PROPERTY!
        [JsonIgnore]
        public int shippingx100 { get; }

        /// <summary>
        /// cardNumber is optional and defaults to null. shippingx100 is kept on the object but left
        /// out of the JSON.
        /// </summary>
        public GiftPurchase(
            // The cardNumber is stored in the payment object so it may not be known initially.
            int amountx100,
            GiftPurchaseData giftData,
            int shippingx100,
            string? cardNumber = null
            ) {
            this.cardNumber = cardNumber;
            this.amountx100 = amountx100;
            this.shippingx100 = shippingx100;
            this.giftData = giftData;
        }


        /// <summary>
        /// id and shippingx100 are not written. giftData is passed to the WritePropertyNameAndValue
        /// extension as a value rather than written through its own virtual ToJson, so how a
        /// VirtualGiftPurchase appears here depends on that extension.
        /// </summary>
        public virtual void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("cardNumber", cardNumber);
            jw.WritePropertyNameAndValue("amountx100", amountx100);

            jw.WritePropertyNameAndValue("giftData", giftData);

            jw.WriteEndObject();
        }
    }



    /// <summary>
    /// Gift card message details. ToJson is virtual so that the virtual-gift subtype can add its
    /// email.
    /// </summary>
    public class GiftPurchaseData { //unfurled from CartGiftCard
        [JsonProperty("recipientName")]
        public string recipientName { get; }

        [JsonProperty("senderName")]
        public string senderName { get; }

        [JsonProperty("message")]
        public string message { get; }

        [JsonProperty("totalFeesx100")]
        public int totalFeesx100 { get; }

        public GiftPurchaseData(
            string recipientName,
            string senderName,
            string message,
            int totalFeesx100
            ) {
            this.recipientName = recipientName;
            this.senderName = senderName;
            this.message = message;
            this.totalFeesx100 = totalFeesx100;
        }

        public virtual void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("recipientName", recipientName);
            jw.WritePropertyNameAndValue("senderName", senderName);
            jw.WritePropertyNameAndValue("message", message);
            jw.WritePropertyNameAndValue("totalFeesx100", totalFeesx100);

            jw.WriteEndObject();
        }
    }

    public class VirtualGiftPurchase: GiftPurchaseData {
        [JsonProperty("email")] // This would be the account on the web app of the the account that is sending the gift card.
        public string email { get; }


        public VirtualGiftPurchase(
            string email, // This would be the account on the web app of the the account that is sending the gift card.
            string recipientName,
            string senderName,
            string message,
            int totalFeesx100) : base(recipientName, senderName, message, totalFeesx100){
            this.email = email;
        }

        /// <summary>
        /// Repeats the base keys in the same order and then adds email, instead of calling
        /// base.ToJson. The base method closes the object, so email could not be added after it.
        /// </summary>
        public override void ToJson(JsonTextWriter jw) {
            jw.WriteStartObject();

            jw.WritePropertyNameAndValue("recipientName", recipientName);
            jw.WritePropertyNameAndValue("senderName", senderName);
            jw.WritePropertyNameAndValue("message", message);
            jw.WritePropertyNameAndValue("totalFeesx100", totalFeesx100);
            jw.WritePropertyNameAndValue("email", email); // This would be the account on the web app of the the account that is sending the gift card.

            jw.WriteEndObject();
        }
    }
}
