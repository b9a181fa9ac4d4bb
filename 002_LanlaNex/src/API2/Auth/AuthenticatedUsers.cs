/*
 * Plain containers for an authenticated-users exchange: Request starts with an empty AuthUser list
 * that callers fill in place, and Response carries no data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace LanlaNex.API2.Auth
{
    public class AuthenticatedUsers
    {

        public class Request
        {

            /// <summary>
            /// Get-only, so the list reference is fixed but entries are added through it.
            /// </summary>
            public List<AuthUser> authenticatedUsers { get; }

            public Request()
            {
                this.authenticatedUsers = new List<AuthUser>();
            }
        }

        public class AuthUser
        {
            public string jwt { get; }

            public AuthUser(string jwt)
            {
                this.jwt = jwt;
            }
        }


        public class Response
        {
            public Response()
            {

            }
        }


    }
}
