/*
 * Base for messages sent as JSON. ToJson writes an object whose first property is type, then lets
 * each subclass add its own properties through InteralToJson, and returns the result as UTF-8
 * text.
 */
using Newtonsoft.Json;
using LanlaNex.Extensions;
using System.Text;


namespace ObveDex.Communication
{
    public abstract class BaseResponse
    {
        public string type;

        protected abstract void InteralToJson(JsonTextWriter jw);

        public BaseResponse(string type)
        {
            this.type = type;
        }
        public string ToJson()
        {
            try
            {

                using (var ms = new MemoryStream())
                {
                    using (var sw = new StreamWriter(ms))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);

                            InteralToJson(jw);

                            jw.WriteEndObject();
                            jw.Flush();

                            // The flush above must come first, or text still buffered in the
                            // writers would be missing from the stream.
                            return Encoding.UTF8.GetString(ms.ToArray());

                        }
                    }
                }
            }
            catch
            {
                // Any failure during serialization returns an error message with code 1 instead of
                // throwing.
                return new ErrorResponse(1, "Failed to parse json").ToJson();
            }
        }



    }
}
