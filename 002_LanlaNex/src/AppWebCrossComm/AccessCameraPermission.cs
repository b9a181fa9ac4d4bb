/*
 * Names the camera access request tag and defines its response, which carries an integer
 * permission value and round-trips through JSON. Parsing maps problems to fixed negative values
 * instead of throwing.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;


namespace LanlaNex.AppWebCrossComm
{
    /// <summary>
    /// The outer class holds only the request tag; the reply is the nested Response with its own
    /// tag.
    /// </summary>
    public class AccessCameraPermission
    {
        public const string type = "ACCESS_CAMERA";
        public AccessCameraPermission()
        {
        }

        public class Response
        {
            public const string type = "ACCESS_CAMERA_RESPONSE";
            public int permission = 0;

            public Response(int permission)
            {
                this.permission = permission;
            }

            /// <summary>
            /// Stores -1 when the "permission" key is missing and -2 when its value cannot convert
            /// to int, so callers can tell absence from bad data; a convertible value is stored as
            /// its int.
            /// </summary>
            public Response(JObject obj)
            {
                try
                {
                    var token = obj.SelectToken("permission");
                    if (token is not null)
                    {
                        permission = (int)token;
                    }
                    else
                    {
                        permission = -1;
                    }
                }
                catch
                {
                    permission = -2;
                }
            }

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write("permission", permission);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }
    }
}
