/*
 * Defines the request and response messages for storing and looking up prefilled pickup answers by
 * id. PrefillMethod holds a pickup id, an immediacy flag and its PrefillQuestion list, and can be
 * built directly, from parsed JSON, or from a concession pickup method. Save_Request nests a
 * PrefillMethod under "method", Lookup_Request sends only an id, and the two response types read
 * their JSON objects back, with Lookup_Response rebuilding the stored method when present. Every
 * ToJson writes through a Newtonsoft JsonTextWriter into a memory buffer and returns that buffer
 * decoded as UTF-8.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text;
using LanlaNex.Extensions;

namespace LanlaNex.API2.SeatDeliveryPickup
{
    /// <summary>
    /// Base for messages that stream themselves into a writer; subclasses supply the writer
    /// overload and inherit the one that returns a string.
    /// </summary>
    public abstract class JsonParsable
    {
        public abstract void ToJson(JsonTextWriter jw);
        public string ToJson()
        {
            using (var buffer = new MemoryStream())
            {
                using (var sw = new StreamWriter(buffer))
                {
                    using (var jw = new JsonTextWriter(sw))
                    {
                        ToJson(jw);
                        // Flushing the JSON writer pushes its buffered text down through the
                        // StreamWriter into the memory stream; reading the buffer before this
                        // would give missing or partial JSON.
                        jw.Flush();
                        // The StreamWriter was created without an encoding, so it wrote UTF-8,
                        // matching this decode.
                        return Encoding.UTF8.GetString(buffer.ToArray());
                    }
                }
            }
        }
    }
    public class PreFillPickup
    {
        public class PrefillMethod
        {
            public long pickupId;
            public List<PrefillQuestion> questions;
            /// <summary>
            /// Stays true for instances built from a concession pickup method, since that
            /// constructor never assigns it.
            /// </summary>
            public bool isImmediate = true;

            public PrefillMethod(long pickupId, List<PrefillQuestion> questions, bool isImmediate = true)
            {
                this.pickupId = pickupId;
                this.questions = questions;
                this.isImmediate = isImmediate;
            }

            public PrefillMethod(JToken obj)
            {
                pickupId = obj.ValueFromToken<long>("pickupId");
                isImmediate = obj.ValueFromToken<bool>("isImmediate");
                questions = new List<PrefillQuestion>();
                // When the questions key is absent the list stays empty instead of null.
                var qsJArr = obj.SelectToken("questions");
                if (qsJArr != null)
                {
                    foreach (JToken qJToken in qsJArr)
                    {
                        PrefillQuestion question = new PrefillQuestion(qJToken);
                        if (question != null) { questions.Add(question); }
                    }
                }
            }

            /// <summary>
            /// Copies the pickup id and turns each of the method's questions into a blank entry
            /// that is displayed but not editable.
            /// </summary>
            public PrefillMethod(API2.Concession.PickupMethod method)
            {
                pickupId = method.id;
                questions = new List<PrefillQuestion>();
                foreach (var question in method.questions)
                {
                    questions.Add(new PrefillQuestion(question));
                }
            }

            public void ToJson(JsonTextWriter jw)
            {
                jw.WriteStartObject();
                jw.Write("pickupId", pickupId);
                jw.Write("isImmediate", isImmediate);
                // Each question writes its own object into this same writer, so the array is built
                // in place.
                jw.WritePropertyName("questions");
                jw.WriteStartArray();
                foreach (var question in questions)
                {
                    question.ToJson(jw);
                }
                jw.WriteEndArray();
                jw.WriteEndObject();
            }

            public string ToJson()
            {
                using (var buffer = new MemoryStream())
                {
                    using (var sw = new StreamWriter(buffer))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            ToJson(jw);
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }
        }

        public class Lookup_Request
        {
            public string id;
            public Lookup_Request(string id) { this.id = id; }
            public string ToJson()
            {
                using (var buffer = new MemoryStream())
                {
                    using (var sw = new StreamWriter(buffer))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            // The id is sent under the key seatId, not id.
                            jw.Write("seatId", id);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }
        }

        public class Save_Request : JsonParsable
        {
            public string id;
            public PrefillMethod dataToStore;

            public Save_Request(string id, PrefillMethod method)
            {
                this.id = id;
                this.dataToStore = method;
            }

            public override void ToJson(JsonTextWriter jw)
            {
                jw.WriteStartObject();
                jw.Write("id", id);
                // The method object is written inline as the value of this property, so the result
                // is one nested JSON object.
                jw.WritePropertyName("method");
                dataToStore.ToJson(jw);
                jw.WriteEndObject();
            }
        }

        public class Save_Response
        {
            public bool worked;
            public string? errorMessage;

            public Save_Response(bool worked, string? errorMessage)
            {
                this.worked = worked;
                this.errorMessage = errorMessage;
            }
            public Save_Response(JObject obj)
            {
                this.worked = obj.ValueFromObject<bool>("worked");
                this.errorMessage = obj.ValueFromObject<string>("errorMessage");
            }

            public string ToJson()
            {
                using (var buffer = new MemoryStream())
                {
                    using (var sw = new StreamWriter(buffer))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            // Writes errorMessage before worked; both keys match what the JObject
                            // constructor reads.
                            jw.Write("errorMessage", errorMessage);
                            jw.Write("worked", worked);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }
        }


        public class Lookup_Response
        {
            public string? errorMessage;
            public bool exists;
            public PrefillMethod? storeInfo;

            public Lookup_Response(bool exists, PrefillMethod? storeInfo, string? errorMessage)
            {
                this.exists = exists;
                this.storeInfo = storeInfo;
                this.errorMessage = errorMessage;
            }
            public Lookup_Response(JObject jObj)
            {
                exists = jObj.ValueFromObject<bool>("exists");
                errorMessage = jObj.ValueFromObject<string>("errorMessage");
                // The stored method is read from the key storedInfo; if it is absent, storeInfo
                // stays null while exists and errorMessage are still read.
                var obj = jObj.SelectToken("storedInfo");
                if (obj != null)
                {
                    storeInfo = new PrefillMethod(obj);
                }
            }
        }
    }
}
