/*
 * Describes the device, location, tracking and pickup context of a purchase, with PickupInfo
 * carrying the list of credit cards. Each class writes itself to a Newtonsoft JsonTextWriter
 * through ToJson. PurchaseInfo passes its PickupInfo to the same writer extension it uses for its
 * plain fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace LanlaNex.API2.Purchase;

public class PurchaseInfo
{
    /// <summary>
    /// Only the cart mode hash and Unix value are optional parameters. pickupInfo must be supplied
    /// even though the other context values may be null.
    /// </summary>
    public PurchaseInfo(string? ip, string? deviceId, double? latitude, double? longitude,
        string? trackingId, PickupInfo pickupInfo, string? cartModeHash = null, long? cartModeUnix = null)
    {
        this.ip = ip;
        this.deviceId = deviceId;
        this.latitude = latitude;
        this.longitude = longitude;
        this.trackingId = trackingId;
        this.pickupInfo = pickupInfo;
        this.cartModeHash = cartModeHash;
        this.cartModeUnix = cartModeUnix;
    }

    [JsonProperty("ip")] public string? ip { get; }

    [JsonProperty("deviceId")] public string? deviceId { get; }

    [JsonProperty("latitude")] public double? latitude { get; }

    [JsonProperty("longitude")] public double? longitude { get; }

    [JsonProperty("trackingId")] public string? trackingId { get; }

    [JsonProperty("pickupInfo")] public PickupInfo pickupInfo { get; }

    [JsonProperty("cartModeHash")] public string? cartModeHash { get; }

    [JsonProperty("cartModeUnix")] public long? cartModeUnix { get; }

    public void ToJson(JsonTextWriter jw)
    {
        jw.WriteStartObject();
        jw.WritePropertyNameAndValue(nameof(ip), ip);
        jw.WritePropertyNameAndValue(nameof(deviceId), deviceId);
        // Latitude and longitude are left out entirely when null. The other fields are always
        // handed to the writer, whether or not they are null.
        if (latitude != null) jw.WritePropertyNameAndValue(nameof(latitude), latitude);
        if (longitude != null) jw.WritePropertyNameAndValue(nameof(longitude), longitude);
        jw.WritePropertyNameAndValue(nameof(trackingId), trackingId);
        jw.WritePropertyNameAndValue(nameof(pickupInfo), pickupInfo);
        jw.WritePropertyNameAndValue(nameof(cartModeHash), cartModeHash);
        jw.WritePropertyNameAndValue(nameof(cartModeUnix), cartModeUnix);
        jw.WriteEndObject();
    }
}

public class PickupInfo
{
    public PickupInfo(List<string> creditCards)
    {
        this.creditCards = creditCards;
    }

    [JsonProperty("creditCards")] public List<string> creditCards { get; }

    /// <summary>
    /// Writes creditCards as a JSON array of strings. An empty list gives an empty array, and a
    /// null list throws NullReferenceException at ForEach.
    /// </summary>
    public void ToJson(JsonTextWriter jw)
    {
        jw.WriteStartObject();
        jw.WritePropertyName("creditCards");
        jw.WriteStartArray();
        creditCards.ForEach(creditCard => { jw.WriteValue(creditCard); });
        jw.WriteEndArray();
        jw.WriteEndObject();
    }
}
