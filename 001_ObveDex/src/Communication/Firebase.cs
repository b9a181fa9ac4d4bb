/*
 * Nests the token response under Firebase.FCMToken. It serializes to an object with type
 * FIREBASE_GETTOKEN and a token property holding the string given to the constructor.
 */
using Android.OS;
using Newtonsoft.Json;
using LanlaNex.Extensions;

namespace ObveDex.Communication
{
    public  class Firebase
    {
        public class FCMToken
        {
            public class Response : BaseResponse
            {
                /// <summary>
                /// Hides the base type field and is passed to the base constructor, as in the other
                /// responses.
                /// </summary>
                public const string  type="FIREBASE_GETTOKEN";
                public string token;
                public Response(string token) : base(type)
                {
                    this.token = token;
                }
               
                protected override void InteralToJson(JsonTextWriter jw)
                {
                    jw.Write("token", token);
                }
            }
        }
    }
}
