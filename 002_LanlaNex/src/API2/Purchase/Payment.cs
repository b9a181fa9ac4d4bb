/*
 * Describes one payment in a purchase as a type tag, a charge amount and a tip amount. Each
 * subclass adds the field that identifies its payment source: a stored payment id, an EMV
 * authorization id, swipe data, a hosted-payment token, or full card details. Each class writes
 * itself as a single JSON object into a writer the caller supplies and does not flush it. Every
 * override rewrites the three shared properties itself instead of calling the base method, so a
 * property added to Payment must also be added to each override's output.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase
{
    /// <summary>
    /// Subclasses fix the type tag and the charge amount, which are read-only after construction.
    /// The tip is mutable and starts at 0, so it is set separately through updateTipAmount before
    /// writing.
    /// </summary>
    public abstract class Payment
    {
        [JsonProperty("type")]
        public abstract string type {get;}

        [JsonProperty("chargeAmountx100")]
        public abstract int chargeAmountx100 {get;}

        [JsonProperty("tipAmountx100")]
        public int tipAmountx100 {get; set;}

        /// <summary>
        /// A null tip is stored as 0, the same value clearTipAmount sets.
        /// </summary>
        public void updateTipAmount(int? tipAmt)
        {
            this.tipAmountx100 = tipAmt ?? 0;
        }

        public void clearTipAmount()
        {
            tipAmountx100 = 0;
        }

        /// <summary>
        /// Writes only the three shared properties. The JsonProperty attributes affect Newtonsoft
        /// serialization of the object, not this manual writer.
        /// </summary>
        public virtual void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WriteEndObject();
        }
    }

    public class StoredPayement : Payment
    {
        [JsonProperty("type")]
        public override string type { get; } = "storedPayment";
        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }

        [JsonProperty("paymentId")]
        public string paymentId { get; }


        /// <summary>
        /// The tip is not a constructor argument; it stays 0 until updateTipAmount is called.
        /// </summary>
        public StoredPayement(int chargeAmountx100, string paymentId)
        {
            this.chargeAmountx100 = chargeAmountx100;
            this.paymentId = paymentId;
        }

        /// <summary>
        /// Adds paymentId after the three shared properties.
        /// </summary>
        public override void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("paymentId", paymentId);
            jw.WriteEndObject();

        }
    }

    /// <summary>
    /// Shares the kioskPayment tag with KioskNonSecureCCPayment. In the output, the two are told
    /// apart only by carrying emvAuthID here and cardSwipeData there.
    /// </summary>
    public class KioskSecureCCPayment : Payment
    {
        [JsonProperty("type")]
        public override string type { get; } = "kioskPayment";
        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }
        [JsonProperty("emvAuthID")]
        public string emvAuthID { get; }


        public KioskSecureCCPayment(int chargeAmountx100, string emvAuthID)
        {
            this.chargeAmountx100 = chargeAmountx100;
            this.emvAuthID = emvAuthID;
        }

        public override void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("emvAuthID", emvAuthID);
            jw.WriteEndObject();
        }
    }

    /// <summary>
    /// Uses the same tag as the secure kiosk class, with card swipe data in place of an EMV
    /// authorization id.
    /// </summary>
    public class KioskNonSecureCCPayment : Payment
    {
        [JsonProperty("type")]
        public override string type { get; } = "kioskPayment";
        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }
        [JsonProperty("cardSwipeData")]
        public string cardSwipeData { get; }


        public KioskNonSecureCCPayment(int chargeAmountx100, string cardSwipeData)
        {
            this.chargeAmountx100 = chargeAmountx100;
            this.cardSwipeData = cardSwipeData;
        }

        /// <summary>
        /// Writes cardSwipeData as the fourth property, after the shared ones.
        /// </summary>
        public override void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("cardSwipeData", cardSwipeData);
            jw.WriteEndObject();
        }
    }


    /// <summary>
    /// Carries a token under the tag worldPayHosted; the token is written after the shared
    /// properties.
    /// </summary>
    public class WorldPayHostedPayment : Payment
    {
        [JsonProperty("type")]
        public override string type { get; } = "worldPayHosted";
        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }
        [JsonProperty("token")]
        public string token { get; }

        public WorldPayHostedPayment(int chargeAmountx100, string token)
        {
            this.chargeAmountx100 = chargeAmountx100;
            this.token = token;
        }

        public override void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("token", token);
            jw.WriteEndObject();
        }
    }

    /// <summary>
    /// Sends full card details under the tag creditCardNonSecure: number, expiry year and month,
    /// cvv, the avs street and postal fields, and the cardholder name.
    /// </summary>
    public class NonSecurePayment : Payment
    {
        [JsonProperty("type")]
        public override string type { get; } = "creditCardNonSecure";
        [JsonProperty("chargeAmountx100")]
        public override int chargeAmountx100 { get; }
        [JsonProperty("cardNumber")]
        public string cardNumber { get; }
        /// <summary>
        /// Expiry is sent as ints; the CVV is a string, so "012" keeps its leading zero.
        /// </summary>
        [JsonProperty("expirationYear")]
        public int expirationYear { get; }
        [JsonProperty("expirationMonth")]
        public int expirationMonth { get; }
        [JsonProperty("cvv")]
        public string cvv { get; }
        [JsonProperty("avsStreet")]
        public string avsStreet { get; }
        [JsonProperty("avsPostal")]
        public string avsPostal { get; }
        [JsonProperty("nameOnCard")]
        public string nameOnCard { get; }


        /// <summary>
        /// Stores every argument as given, with no format or range check on the expiry month or
        /// year.
        /// </summary>
        public NonSecurePayment(int chargeAmountx100, string cardNumber, int expirationYear, int expirationMonth, string cvv, string avsStreet, string avsPostal, string nameOnCard)
        {
            this.chargeAmountx100 = chargeAmountx100;
            this.cardNumber = cardNumber;
            this.expirationYear = expirationYear;
            this.expirationMonth = expirationMonth;
            this.cvv = cvv;
            this.avsStreet = avsStreet;
            this.avsPostal = avsPostal;
            this.nameOnCard = nameOnCard;
        }

        /// <summary>
        /// Writes the card fields in the same order as the constructor parameters, after the shared
        /// properties.
        /// </summary>
        public override void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("type", type);
            jw.WritePropertyNameAndValue("chargeAmountx100", chargeAmountx100);
            jw.WritePropertyNameAndValue("tipAmountx100", tipAmountx100);
            jw.WritePropertyNameAndValue("cardNumber", cardNumber);
            jw.WritePropertyNameAndValue("expirationYear", expirationYear);
            jw.WritePropertyNameAndValue("expirationMonth", expirationMonth);
            jw.WritePropertyNameAndValue("cvv", cvv);
            jw.WritePropertyNameAndValue("avsStreet", avsStreet);
            jw.WritePropertyNameAndValue("avsPostal", avsPostal);
            jw.WritePropertyNameAndValue("nameOnCard", nameOnCard);
            jw.WriteEndObject();
        }
    }
}
