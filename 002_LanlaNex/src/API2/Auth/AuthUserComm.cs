/*
 * Builds the JSON body that sends one or more JWTs under "authenticatedUsers", each wrapped as an
 * object with a single "jwt" key, and holds the reply, which is a list of
 * Purchase.AuthenticatedUser entries under the same key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using static LanlaNex.API2.Auth.AuthenticatedUsers;

namespace LanlaNex.API2.Auth
{
    public class AuthUserComm
    {
        public class Request
        {
            [JsonProperty("authenticatedUsers")] public List<AUser> authenticatedUsers {get; set;}
                = new List<AUser>();

            /// <summary>
            /// Produces a one-element list; the property initializer has already created the empty
            /// list before this body runs.
            /// </summary>
            public Request(string jwt)
            {
                this.authenticatedUsers.Add(new AUser(jwt));
            }

            /// <summary>
            /// Keeps input order and duplicates; an empty list yields an empty array, and a null
            /// list throws on the foreach.
            /// </summary>
            public Request(List<string> jwts) {
                foreach (string jwt in jwts) {
                    this.authenticatedUsers.Add(new AUser(jwt));
                }
            }

        }

        public class AUser
        {
            [JsonProperty("jwt")] public string jwt;

            public AUser(string jwt)
            {
                this.jwt = jwt;
            }
        }

        public class Response
        {
            [JsonProperty("authenticatedUsers")] public List<Purchase.AuthenticatedUser> authenticatedUsers { get; set; }

            public Response(List<Purchase.AuthenticatedUser> authenticatedUsers)
            {
                this.authenticatedUsers = authenticatedUsers;
            }
        }

    }
}
