/*
 * Defines the calendar messages sent as tagged JSON: an event to add and the response that reports
 * the outcome. Each class can be built from fields or from a parsed JObject, and writes itself
 * back with ToJson through a JsonTextWriter over a MemoryStream that is flushed and decoded as
 * UTF-8. Event keeps its JSON key names in private constants shared by parsing and writing, so
 * both directions use the same keys. Calendar_Id is neither read nor written, so it never crosses
 * the JSON boundary.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using System;
using System.IO;
using System.Text;

namespace LanlaNex.AppShellCrossComm
{
    /// <summary>
    /// Only a container for the nested message classes; its constructor does nothing.
    /// </summary>
    public class Calendar
    {
        public Calendar()
        {
        }

        public class Response
        {
            public const string type = "CALENDAR_RESP";
            public bool worked = false;
            public string message;
            public bool isDisabled;

            /// <summary>
            /// message may be left null here, and ToJson passes it to the writer unchanged.
            /// </summary>
            public Response(bool worked, bool isDisabled, string message = null)
            {
                this.worked = worked;
                this.message = message;
                this.isDisabled = isDisabled;
            }

            /// <summary>
            /// The "message" key must be present, or ToString is called on null. A key that is
            /// missing or not a boolean leaves its field false.
            /// </summary>
            public Response(JObject obj)
            {
                message = obj.SelectToken("message").ToString();

                JToken token = obj.SelectToken("worked");
                if (token != null)
                {
                    try
                    {
                        worked = (bool)token;
                    }
                    catch (Exception)
                    {
                    }
                }

                token = obj.SelectToken("isDisabled");
                if (token != null)
                {
                    try
                    {
                        isDisabled = (bool)token;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            /// <summary>
            /// Writes the tag and then the three fields in a fixed order; the flush before ToArray
            /// moves the buffered text into the stream.
            /// </summary>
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
                            jw.Write("worked", worked);
                            jw.Write("message", message);
                            jw.Write("isDisabled", isDisabled);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A calendar entry tagged "CALENDAR_ADD", with startDate and durationInSeconds held as
        /// long numbers and timezone as free text.
        /// </summary>
        public class Event
        {
            public const string type = "CALENDAR_ADD";
            private const string titleNode = "title";
            public string title;
            /// <summary>
            /// Defaults to 1 and is set only by the field constructor; the JObject constructor
            /// never reads it, so a parsed event always reports 1.
            /// </summary>
            public int Calendar_Id = 1;
            private const string descNode = "desc";
            public string desc;
            private const string locationNode = "location";
            public string location;
            private const string startDateNode = "startDate";
            public long startDate;
            private const string durationNode = "durationInSeconds";
            /// <summary>
            /// Nullable, yet both constructors assign a plain long, so an event built by either
            /// constructor starts with a value here.
            /// </summary>
            public long? durationInSeconds;
            private const string timeZoneNode = "timeZone";
            public string timezone;
            private const string alarmNode = "hasAlarm";
            public bool hasAlarm;

            public Event(int calendar_Id, string title, string desc, string location, long startDate, long durationInSeconds, string timezone, bool hasAlarm = false)
            {
                Calendar_Id = calendar_Id;
                this.title = title;
                this.desc = desc;
                this.location = location;
                this.startDate = startDate;
                this.durationInSeconds = durationInSeconds;
                this.timezone = timezone;
                this.hasAlarm = hasAlarm;
            }

            /// <summary>
            /// Reads each key through DateTimeUtil.ValueFromObject with the same constants ToJson
            /// writes; only timezone is coalesced from null to an empty string, so title, desc and
            /// location may stay null.
            /// </summary>
            public Event(JObject obj)
            {
                title = DateTimeUtil.ValueFromObject<string>(obj, titleNode);
                desc = DateTimeUtil.ValueFromObject<string>(obj, descNode);
                location = DateTimeUtil.ValueFromObject<string>(obj, locationNode);
                startDate = DateTimeUtil.ValueFromObject<long>(obj, startDateNode);
                durationInSeconds = DateTimeUtil.ValueFromObject<long>(obj, durationNode);
                timezone = DateTimeUtil.ValueFromObject<string>(obj, timeZoneNode) ?? string.Empty;
                hasAlarm = DateTimeUtil.ValueFromObject<bool>(obj, alarmNode);
            }

            public string ToJson()
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        using (JsonTextWriter jw = new JsonTextWriter(sw))
                        {
                            // Key order follows the field constants, with Calendar_Id left out.
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write(titleNode, title);
                            jw.Write(descNode, desc);
                            jw.Write(locationNode, location);
                            jw.Write(startDateNode, startDate);
                            jw.Write(durationNode, durationInSeconds);
                            jw.Write(timeZoneNode, timezone);
                            jw.Write(alarmNode, hasAlarm);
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
