/*
 * Holds a JSON web token request and a response reporting whether it verified, both immutable and
 * named through System.Text.Json attributes.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.API2.Purchase;

public class VerifyJwt
{
    public class Request
    {
        [JsonPropertyName("jwt")]
        public string jwt { get; }

        public Request(string jwt )
        {
            this.jwt = jwt;
        }
    }

    public class Response
    {
        [JsonPropertyName("verified")]
        public bool verified { get; }

        public Response(bool verified)
        {
            this.verified = verified;
        }
    }

}
