/*
 * Describes how loyalty points are applied to a purchase: a method string, a card number and an
 * optional amount. Each subclass fixes the method string, and autoCalc takes no amount. ToJson
 * writes all three keys with Newtonsoft's writer, so the System.Text.Json JsonPropertyName
 * attributes only matter if these objects are serialized by System.Text.Json.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase
{
    public class LoyaltyPoints
    {
        [JsonPropertyName("method")]
        public string method { get; }

        [JsonPropertyName("cardNumber")]
        public string cardNumber { get; }

        [JsonPropertyName("amount")]
        public int? amount { get; }

        public LoyaltyPoints(string method, string cardNumber, int? amount = null)
        {
            this.method = method;
            this.cardNumber = cardNumber;
            this.amount = amount;
        }

        /// <summary>
        /// The amount key is written even when amount is null, as it is for AutoPoints.
        /// </summary>
        public void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();
            jw.WritePropertyNameAndValue("method", method);
            jw.WritePropertyNameAndValue("cardNumber", cardNumber);
            jw.WritePropertyNameAndValue("amount", amount);
            jw.WriteEndObject();
        }
    }

    public class AutoPoints : LoyaltyPoints
    {

        public AutoPoints(string cardNumber) : base("autoCalc", cardNumber)
        {
            



        }
    }

    public class LadderPoints : LoyaltyPoints
    {
        public LadderPoints(string cardNumber, int amount) : base("specifyLadder", cardNumber, amount)
        {
            
        }
    }

    public class SpendablePoints : LoyaltyPoints
    {
        public SpendablePoints(string cardNumber, int amount) : base("specifySpenable", cardNumber, amount)
        {

        }
    }
}
