/*
 * Holds the APPLESIGNIN type constant inside a nested SignIn class, with no other members.
 */
using Newtonsoft.Json;

namespace ObveDex.Communication
{
    class AppleSignIn
    {

        public class SignIn
        {
            public const string type = "APPLESIGNIN";

        }

    }
}
