/*
 * Extends the gift purchase data with a delivery type and an address, and writes all six fields as
 * one flat JSON object.
 */
using Newtonsoft.Json;
using LanlaNex.API2.Gift;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase;

public class PhysicalGiftPurchase : GiftPurchaseData
{
    [JsonProperty("deliveryType")] public string deliveryType { get; }

    [JsonProperty("address")] public Address address { get; }

    public PhysicalGiftPurchase(string deliveryType, Address address,
        string recipientName, string senderName, string message, int totalFeesx100) : base(recipientName, senderName,
        message, totalFeesx100)
    {
        this.deliveryType = deliveryType;
        this.address = address;
    }

    /// <summary>
    /// Keys come from nameof, so renaming a member renames its JSON key. The base fields are
    /// written here directly rather than through the base ToJson, and the JsonProperty attributes
    /// play no part in this output.
    /// </summary>
    public override void ToJson(JsonTextWriter jw)
    {
        jw.WriteStartObject();
        jw.WritePropertyNameAndValue(nameof(recipientName), recipientName);
        jw.WritePropertyNameAndValue(nameof(senderName), senderName);
        jw.WritePropertyNameAndValue(nameof(message), message);
        jw.WritePropertyNameAndValue(nameof(totalFeesx100), totalFeesx100);
        jw.WritePropertyNameAndValue(nameof(deliveryType), deliveryType);
        jw.WritePropertyNameAndValue(nameof(address), address);
        jw.WriteEndObject();
    }
}
