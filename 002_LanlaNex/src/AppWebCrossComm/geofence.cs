/*
 * Models circular geofences and the messages that add them and report their triggers, serialized
 * to and from JSON. Geofence holds a center and radius and writes itself as a bare object;
 * AddRequest wraps one with an optional Notification, a date window and entry, exit and single-use
 * flags; TriggerResponse carries a transition code, an optional error and a list of AddRequest
 * objects. Parsing flows downward: TriggerResponse builds each AddRequest from an array element,
 * which builds its Geofence and Notification from nested tokens. Writing runs the same chain
 * through the JsonTextWriter overloads, with only the outermost ToJson() owning the stream and
 * producing the string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;

namespace LanlaNex.AppWebCrossComm
{
    public class Geofence
    {
        /// <summary>
        /// Center coordinates, written and read under the keys lat and lon.
        /// </summary>
        public double lat;
        public double lon;
        public float radiusInMeters;
        public string guid;
        public bool isSingleUse;

        public Geofence(double lat, double lon, float radiusInMeters, string guid, int loiteringDelayInMS)
        {
            this.lat = lat;
            this.lon = lon;
            this.radiusInMeters = radiusInMeters;
            this.guid = guid;
        }
        /// <summary>
        /// JObject derives from JToken, so a JObject argument picks this overload and a plain token
        /// from SelectToken picks the next; both read the same four keys and fall back to an empty
        /// guid.
        /// </summary>
        public Geofence(JObject obj)
        {
            lat = DateTimeUtil.ValueFromObject<double>(obj, "lat");
            lon = DateTimeUtil.ValueFromObject<double>(obj, "lon");
            radiusInMeters = DateTimeUtil.ValueFromObject<float>(obj, "radiusInMeters");
            guid = DateTimeUtil.ValueFromObject<string>(obj, "guid") ?? string.Empty;
        }
        public Geofence(JToken obj)
        {
            lat = DateTimeUtil.ValueFromToken<double>(obj, "lat");
            lon = DateTimeUtil.ValueFromToken<double>(obj, "lon");
            radiusInMeters = DateTimeUtil.ValueFromToken<float>(obj, "radiusInMeters");
            guid = DateTimeUtil.ValueFromToken<string>(obj, "guid") ?? string.Empty;
        }

        /// <summary>
        /// Creates its own stream and writer and delegates to ToJson(jw), which flushes, then
        /// decodes the bytes as UTF-8; the result has no type tag, unlike the request messages.
        /// </summary>
        public string ToJson()
        {
            using (MemoryStream memoryStream = new())
            using (StreamWriter streamWriter = new (memoryStream))
            using (JsonTextWriter jw = new(streamWriter))
            {
                ToJson(jw);
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Writes only the object, so the caller writes any property name first, as AddRequest
        /// does; the flush here is what lets ToJson() read complete text from the stream.
        /// </summary>
        public void ToJson(JsonTextWriter jw)
        {
            jw.WriteStartObject();

            jw.Write("lat", lat);
            jw.Write("lon", lon);
            jw.Write("radiusInMeters", radiusInMeters);
            jw.Write("guid", guid);

            jw.WriteEndObject();
            jw.Flush();
        }

        /// <summary>
        /// Registers one geofence with its notification, active window and trigger flags; it is
        /// also the element type of TriggerResponse.triggeredFences.
        /// </summary>
        public class AddRequest
		{
            public const string type = "GEOFENCE_ADD"; 
            public Geofence geofence;
            public DateTime startDate;
            public DateTime endDate;
            /// <summary>
            /// Keys are instance fields set by initializers, so they exist before any constructor
            /// body reads them and are shared by parsing and both ToJson overloads.
            /// </summary>
            readonly string geofenceKey = "geofence";
            readonly string startDateKey = "startDate";
            readonly string endDateKey = "endDate";
            public bool notifyOnEntry;
            public bool notifyOnExit;
            public bool isSingleUse;
            public Notification? notification;
            readonly string notifyOnEntryKey = "notifyOnEntry";
            readonly string notifyOnExitKey = "notifyOnExit";
            readonly string isSingleUseKey = "isSingleUse";
            readonly string notificationKey = "notification";
            /// <summary>
            /// True when now lies in the closed window: with start 10:00 and end 12:00 it is true
            /// at 10:00, 11:30 and 12:00 and false at 12:01. DateTime.Now is read once per bound.
            /// </summary>
            public bool isInTime { get {
                return this.startDate <= DateTime.Now && this.endDate >= DateTime.Now;
            }}

            public AddRequest(Geofence geofence, Notification? notification, DateTime startDate, DateTime endDate, bool notifyOnEntry, bool notifyOnExit, bool isSingleUse)
            {
                this.geofence = geofence;
                this.notification = notification;
                this.startDate = startDate;
                this.endDate = endDate;
                this.notifyOnEntry = notifyOnEntry;
                this.notifyOnExit = notifyOnExit;
                this.isSingleUse = isSingleUse;
            }

            /// <summary>
            /// The JObject and JToken constructors have the same body; geofence and notification
            /// stay null when their keys are absent, and ToJson then omits them.
            /// </summary>
            public AddRequest(JObject obj)
            {
                JToken? geofenceToken = obj.SelectToken(geofenceKey);
                if (geofenceToken != null)
                {
                    this.geofence = new Geofence(geofenceToken);
                }
                JToken? notificationToken = obj.SelectToken(notificationKey);
                if (notificationToken != null)
                {
                    this.notification = new Notification(notificationToken);
                }
                this.startDate = DateTimeUtil.ValueFromObject<DateTime>(obj, startDateKey);
                this.endDate = DateTimeUtil.ValueFromObject<DateTime>(obj, endDateKey);
                this.notifyOnEntry = DateTimeUtil.ValueFromObject<bool>(obj, notifyOnEntryKey);
                this.notifyOnExit = DateTimeUtil.ValueFromObject<bool>(obj, notifyOnExitKey);
                this.isSingleUse = DateTimeUtil.ValueFromObject<bool>(obj, isSingleUseKey);
            }

            public AddRequest(JToken obj)
            {
                JToken? geofenceToken = obj.SelectToken(geofenceKey);
                if (geofenceToken != null)
                {
                    this.geofence = new Geofence(geofenceToken);
                }
                JToken? notificationToken = obj.SelectToken(notificationKey);
                if (notificationToken != null)
                {
                    this.notification = new Notification(notificationToken);
                }
                this.startDate = DateTimeUtil.ValueFromToken<DateTime>(obj, startDateKey);
                this.endDate = DateTimeUtil.ValueFromToken<DateTime>(obj, endDateKey);
                this.notifyOnEntry = DateTimeUtil.ValueFromToken<bool>(obj, notifyOnEntryKey);
                this.notifyOnExit = DateTimeUtil.ValueFromToken<bool>(obj, notifyOnExitKey);
                this.isSingleUse = DateTimeUtil.ValueFromToken<bool>(obj, isSingleUseKey);
            }

            /// <summary>
            /// Has the same body as ToJson(jw) apart from owning the stream and returning the text,
            /// so a change to the written keys must be made in both.
            /// </summary>
            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    // WritePropertyName followed by the nested writer call makes the nested object
                    // the value of that property.
                    if (geofence != null) {
                        jw.WritePropertyName(geofenceKey);
                        geofence.ToJson(jw);
                    }
                    if (notification != null) {
                        jw.WritePropertyName(notificationKey);
                        notification.ToJson(jw);
                    }
                    jw.Write(startDateKey, startDate);
                    jw.Write(endDateKey, endDate);
                    jw.Write(notifyOnEntryKey, notifyOnEntry);
                    jw.Write(notifyOnExitKey, notifyOnExit);
                    jw.Write(isSingleUseKey, isSingleUse);

                    jw.WriteEndObject();
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }
            /// <summary>
            /// Used by TriggerResponse to write each array element, so every element carries its
            /// own type tag.
            /// </summary>
            public void ToJson(JsonTextWriter jw)
            {
                jw.WriteStartObject();
                jw.Write("type", type);
                
                if (geofence != null) {
                    jw.WritePropertyName(geofenceKey);
                    geofence.ToJson(jw);
                }
                if (notification != null) {
                    jw.WritePropertyName(notificationKey);
                    notification.ToJson(jw);
                }
                jw.Write(startDateKey, startDate);
                jw.Write(endDateKey, endDate);
                jw.Write(notifyOnEntryKey, notifyOnEntry);
                jw.Write(notifyOnExitKey, notifyOnExit);
                jw.Write(isSingleUseKey, isSingleUse);

                jw.WriteEndObject();
                jw.Flush();
            }
        }

        /// <summary>
        /// Reply reporting a geofence transition: the transition code, an optional error and the
        /// AddRequest entries that triggered.
        /// </summary>
        public class TriggerResponse
        {
            public const string type = "GEOFENCE_RESPONSE"; 
            public int GeofenceTransition;
            /// <summary>
            /// Initialized here so it is never null; the four-argument constructor replaces it only
            /// with a non-null list.
            /// </summary>
            public List<AddRequest> triggeredFences = new List<AddRequest>();
            public int? ErrorCode = null;
            public string? ErrorMessage = null;

            public string ToJson()
            {
                using (MemoryStream memoryStream = new())
                using (StreamWriter streamWriter = new (memoryStream))
                using (JsonTextWriter jw = new(streamWriter))
                {
                    jw.WriteStartObject();
                    jw.Write("type", type);

                    jw.Write("geofenceTransition", GeofenceTransition);
                    jw.Write("errorCode", ErrorCode);
                    jw.Write("errorMessage", ErrorMessage);
                    
                    // The array is always written, empty when no fences triggered.
                    jw.WritePropertyName("triggeredFences");
                    jw.WriteStartArray();
                    foreach(var fence in this.triggeredFences) {
                        fence.ToJson(jw);
                    }
                    jw.WriteEndArray();

                    jw.WriteEndObject();
                    jw.Flush();

                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

            /// <summary>
            /// Any exception is caught and only logged, keeping whatever was parsed before it: if
            /// the third array element fails, the transition, error fields and first two fences
            /// remain.
            /// </summary>
            public TriggerResponse(JObject obj)
            {
                try{
                    GeofenceTransition = DateTimeUtil.ValueFromObject<int>(obj, "geofenceTransition");
                    ErrorCode = DateTimeUtil.ValueFromObject<int?>(obj, "errorCode");
                    ErrorMessage = DateTimeUtil.ValueFromObject<string?>(obj, "errorMessage");
                    JToken? fencesToken = obj.SelectToken("triggeredFences");
                    if (fencesToken != null)
                    {
                        // Enumerating a JArray yields its elements, and each is parsed with the
                        // JToken overload of AddRequest.
                        foreach(JToken fenceToken in fencesToken) {
                            this.triggeredFences.Add(new AddRequest(fenceToken));
                        }
                    }
                }
                catch (Exception e) {
                    Console.WriteLine($"Triggger Response Parse {e.Message}");
                }
            }
            
            /// <summary>
            /// Stores the caller's list reference rather than a copy, so later changes to that list
            /// show in the response; null keeps the empty list.
            /// </summary>
            public TriggerResponse(int GeofenceTransition, int? ErrorCode, string? message, List<AddRequest>? triggeredFences)
            {
                this.GeofenceTransition = GeofenceTransition;
                this.ErrorCode = ErrorCode;
                this.ErrorMessage = message;
                if (triggeredFences != null)
                    this.triggeredFences = triggeredFences;
            }

            /// <summary>
            /// Describes a fence by center, radius, loitering delay, request id and transition
            /// types, read from and written to a token.
            /// </summary>
            public class TriggeredFence
			{
				public double lat;
				public double lon;
				public int loiteringDelay;
				public String requestId;
				/// <summary>
				/// The field is spelled transistionTypes, but both the constructor and ToJson use
				/// the JSON key transitionTypes.
				/// </summary>
				public int transistionTypes;
				public float radiusInMeters;

                public TriggeredFence(double lat, double lon, int loiteringDelay, string requestId, int transistionTypes, float radiusInMeters)
				{
					this.lat = lat;
					this.lon = lon;
					this.loiteringDelay = loiteringDelay;
					this.requestId = requestId;
					this.transistionTypes = transistionTypes;
					this.radiusInMeters = radiusInMeters;
				}
				public TriggeredFence(JToken token)
				{
                    lat = DateTimeUtil.ValueFromToken<double>(token, "lat");
                    lon = DateTimeUtil.ValueFromToken<double>(token, "lon");
                    loiteringDelay = DateTimeUtil.ValueFromToken<int>(token, "loiteringDelay");
                    requestId = DateTimeUtil.ValueFromToken<string>(token, "requestId") ?? string.Empty;
                    transistionTypes = DateTimeUtil.ValueFromToken<int>(token, "transitionTypes");
                    radiusInMeters = DateTimeUtil.ValueFromToken<float>(token, "radiusInMeters");
				}
                /// <summary>
                /// Writes a bare object into the caller's writer with no type tag and no flush.
                /// </summary>
                public void ToJson(JsonTextWriter jw)
                {
                    jw.WriteStartObject();

                    jw.Write("lat", lat);
                    jw.Write("lon", lon);
                    jw.Write("loiteringDelay", loiteringDelay);
                    jw.Write("requestId", requestId);
                    jw.Write("transitionTypes", transistionTypes);
                    jw.Write("radiusInMeters", radiusInMeters);

                    jw.WriteEndObject();
                }
			}
		}
    }
}
