/*
 * Request and response for putting a card on an account or, through removeCard, taking one off.
 * The request carries the jwt and card id, and the response reports worked. All keys are named
 * with System.Text.Json attributes.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

using Newtonsoft.Json;

namespace LanlaNex.API2.Purchase;

public class StoreCardOnAccount_Request
{
    [JsonPropertyName("jwt")]
    public string jwt { get; }

    [JsonPropertyName("storeCardId")]
    public string storeCardId { get; }

    [JsonPropertyName("removeCard")]
    public bool removeCard { get; }

    /// <summary>
    /// Every value is fixed here, as the properties are get-only.
    /// </summary>
    public StoreCardOnAccount_Request(string jwt, string storeCardId, bool removeCard)
    {
        this.jwt = jwt;
        this.storeCardId = storeCardId;
        this.removeCard = removeCard;
    }
}

public class StoreCardOnAccount_Response
{
    [JsonPropertyName("worked")]
    public bool worked { get; }

    public StoreCardOnAccount_Response(bool worked)
    {
        this.worked = worked;
    }

}

public class RemoveCardFromAccount
{
    public class Request
    {
        public Request()
        {

        }

    }

    public class Response
    {
        public Response()
        {

        }
    }

}
