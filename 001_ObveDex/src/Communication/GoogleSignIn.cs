/*
 * Holds the GOOGLESIGNIN type constant inside a nested SignIn class, with no other members.
 */
using Newtonsoft.Json;

namespace ObveDex.Communication
{
    class GoogleSignIn
    {

        public class SignIn
        {
            public const string type = "GOOGLESIGNIN";

        }

    }
}
