/*
 * Immutable summary of a stored credit card, filled only by its constructor, with each key mapped
 * both through JSONKey and Newtonsoft's JsonProperty.
 */
using Newtonsoft.Json;
using JalteNo.DataConversion;

namespace LanlaNex.API2.Purchase;

public class AuthUserCard_Credit : DataConverter
{
    [JSONKey("cardIdForStorageCall",true)]
    [JsonProperty("cardIdForStorageCall")]
    public string cardIdForStorageCall {get;}

    [JSONKey("cardType",true)]
    [JsonProperty("cardType")]
    public string cardType { get; }

    /// <summary>
    /// Being an int, last4 drops leading zeros: digits 0024 are held as 24.
    /// </summary>
    [JSONKey("last4",true)]
    [JsonProperty("last4")]
    public int last4 { get; }

    public AuthUserCard_Credit(string cardIdForStorageCall, string cardType, int last4)
    {
        this.cardIdForStorageCall = cardIdForStorageCall;
        this.cardType = cardType;
        this.last4 = last4;
    }

}
