/*
 * Pairs the request and response of a test email call: the request sends a token and an optional
 * tech code, and the response reports whether the mail went out, who it was from and which server
 * sent it.
 */
using System.Text.Json.Serialization;

namespace LanlaNex.API2
{
    public class TestEmail
    {
        public class Request
        {
            [JsonPropertyName("jwt")]
            public string jwt;
            [JsonPropertyName("techcode")]
            public string? techcode;
            public Request(string jwt, string? techcode)
            {
                this.jwt = jwt;
                this.techcode = techcode;
            }
        }
        public class Response
        {
            /// <summary>
            /// Kept in the field from but mapped to the JSON name sentFrom, matching the
            /// constructor parameter.
            /// </summary>
            [JsonPropertyName("sentFrom")]
            public string? from;

            [JsonPropertyName("sent")]
            public bool sent;

            [JsonPropertyName("mailServer")]
            public string? mailServer;

            [JsonPropertyName("emailUser")]
            public string? emailUser;

            [JsonPropertyName("message")]
            public string? message;

            public Response(string? sentFrom, bool? sent, string? mailServer, string? emailUser, string? message)
            {
                from = sentFrom;
                // A null sent argument becomes false.
                this.sent = sent.GetValueOrDefault();
                this.mailServer = mailServer;
                this.emailUser = emailUser;
                this.message = message;
            }
        }
    }
}
