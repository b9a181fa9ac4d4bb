/*
 * Defines the request and response messages for a permission check. Request carries four yes/no
 * flags for which permissions to ask about, and Response carries seven AppPermissionStatus values.
 * Both serialize to a JSON object led by their type string and can be rebuilt from a parsed
 * JObject. Each class keeps its key names in instance fields that are used by both its reader and
 * its ToJson, so the keys on both sides stay identical. The integer Response constructor maps
 * out-of-range or missing codes to Unknown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using System.Text;

namespace LanlaNex.AppWebCrossComm
{
    //{"type": "PERMISSION_CHECK_REQUEST", "messaging": "MAYBE", "camera": "NO", "locationWhenInUse": "YES"}
    
    public class PermissionCheck
    {
        /// <summary>
        /// Values run from 0 to 5, the same range valueCheck accepts; a member added above 5 would
        /// still be turned into Unknown by the integer constructor unless valueCheck's bound
        /// changes too.
        /// </summary>
        public enum AppPermissionStatus
        {
            Unknown = 0,
            Denied = 1,
            Disabled = 2,
            Granted = 3,
            Restricted = 4,
            Limited = 5
        }


        public class Response
        {
            /// <summary>
            /// Written as the type key by ToJson; neither constructor reads it from incoming JSON.
            /// </summary>
            public const string type = "PERMISSION_CHECK_RESPONSE";
            public AppPermissionStatus CalendarWrite;
            public AppPermissionStatus Camera;
            public AppPermissionStatus LocationWhenInUse;
            public AppPermissionStatus Messaging;
            public AppPermissionStatus CoarseLocation;
            public AppPermissionStatus FineLocation;
            public AppPermissionStatus BLE;
            readonly string calendarWriteText = "calendarWrite";
            readonly string cameraText = "camera";
            readonly string LocationWhenInUseText = "locationWhenInUse";
            readonly string MessagingText = "messaging";
            readonly string CoarseLocationText = "coarseLocation";
            readonly string FineLocationText = "fineLocation";
            readonly string BLEText = "ble";

            /// <summary>
            /// Reads each of the seven statuses by its key through the ValueFromObject helper; the
            /// type key is not read.
            /// </summary>
            public Response(JObject obj)
            {
                CalendarWrite = obj.ValueFromObject<AppPermissionStatus>(calendarWriteText);
                Camera = obj.ValueFromObject<AppPermissionStatus>(cameraText);
                LocationWhenInUse = obj.ValueFromObject<AppPermissionStatus>(LocationWhenInUseText);
                Messaging = obj.ValueFromObject<AppPermissionStatus>(MessagingText);
                CoarseLocation = obj.ValueFromObject<AppPermissionStatus>(CoarseLocationText);
                FineLocation = obj.ValueFromObject<AppPermissionStatus>(FineLocationText);
                BLE = obj.ValueFromObject<AppPermissionStatus>(BLEText);
            }

            /// <summary>
            /// Each code passes valueCheck before the cast, so null never reaches the
            /// nullable-to-enum conversion, which would throw; camera 3 gives Granted, while camera
            /// 7 or null gives Unknown.
            /// </summary>
            public Response(int? calendarWrite, int? camera, int? locationWhenInUse, int? messaging, int? coarseLocation, int? fineLocation, int? ble)
            {
                if (valueCheck(calendarWrite))
                    CalendarWrite = (AppPermissionStatus)calendarWrite!;
                else
                    CalendarWrite = AppPermissionStatus.Unknown;
                if (valueCheck(camera))
                    Camera = (AppPermissionStatus)camera!;
                else
                    Camera = AppPermissionStatus.Unknown;
                if (valueCheck(locationWhenInUse))
                    LocationWhenInUse = (AppPermissionStatus)locationWhenInUse!;
                else
                    LocationWhenInUse = AppPermissionStatus.Unknown;
                if (valueCheck(coarseLocation))
                    CoarseLocation = (AppPermissionStatus)coarseLocation!;
                else
                    CoarseLocation = AppPermissionStatus.Unknown;
                if (valueCheck(fineLocation))
                    FineLocation = (AppPermissionStatus)fineLocation!;
                else
                    FineLocation = AppPermissionStatus.Unknown;

                if (valueCheck(messaging))
                    Messaging = (AppPermissionStatus)messaging!;
                else
                    Messaging = AppPermissionStatus.Unknown;

                if (valueCheck(ble))
                    BLE = (AppPermissionStatus)ble!;
                else
                    BLE = AppPermissionStatus.Unknown;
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
                            // Writes type first, then camera before calendarWrite, the same order
                            // Request uses; key names come from the fields shared with the JObject
                            // constructor.
                            jw.Write("type", type);
                            jw.Write(cameraText, Camera);
                            jw.Write(calendarWriteText, CalendarWrite);
                            jw.Write(LocationWhenInUseText, LocationWhenInUse);
                            jw.Write(MessagingText, Messaging);
                            jw.Write(CoarseLocationText, CoarseLocation);
                            jw.Write(FineLocationText, FineLocation);
                            jw.Write(BLEText, BLE);
                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }

            /// <summary>
            /// Accepts 0 through 5 inclusive, the defined AppPermissionStatus values; valueCheck(5)
            /// is true, while valueCheck(6), negatives and null are false.
            /// </summary>
            public bool valueCheck(int? value) => value != null && value >= 0 && value <= 5;
        }


        public class Request
        {
            public const string type = "PERMISSION_CHECK_REQUEST";
            public bool CalendarWrite;
            public bool Camera;
            public bool LocationWhenInUse;
            public bool Messaging;
            readonly string calendarWriteText = "calendarWrite";
            readonly string cameraText = "camera";
            readonly string LocationWhenInUseText = "locationWhenInUse";
            readonly string MessagingText = "messaging";
            /// <summary>
            /// Asks about all four permissions by default.
            /// </summary>
            public Request()
            {
                CalendarWrite = true;
                Camera = true;
                LocationWhenInUse = true;
                Messaging = true;
            }
            /// <summary>
            /// A null argument leaves that flag at the bool default false, unlike the parameterless
            /// constructor, which sets all four to true.
            /// </summary>
            public Request(bool? calendarWrite, bool? camera, bool? locationWhenInUse, bool? messaging)
            {
                if (calendarWrite != null)
                    CalendarWrite = calendarWrite.Value;
                if (camera != null)
                    Camera = camera.Value;
                if (locationWhenInUse != null)
                    LocationWhenInUse = locationWhenInUse.Value;
                if (messaging != null)
                    Messaging = messaging.Value;
            }

            /// <summary>
            /// Writes only the four request flags after type; keys that exist only on Response,
            /// such as ble, are never sent.
            /// </summary>
            public string ToJson()
            {
                using (var buffer = new MemoryStream())
                {
                    using (var sw = new StreamWriter(buffer))
                    {
                        using (var jw = new JsonTextWriter(sw))
                        {
                            jw.WriteStartObject();
                            jw.Write("type", type);
                            jw.Write(cameraText, Camera);
                            jw.Write(calendarWriteText, CalendarWrite);
                            jw.Write(LocationWhenInUseText, LocationWhenInUse);
                            jw.Write(MessagingText, Messaging);

                            jw.WriteEndObject();
                            jw.Flush();
                            return Encoding.UTF8.GetString(buffer.ToArray());
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the four flags by the same keys ToJson writes; the type key is ignored.
            /// </summary>
            public Request(JObject obj)
            {
                Camera = obj.ValueFromObject<bool>(cameraText);
                CalendarWrite = obj.ValueFromObject<bool>(calendarWriteText);
                LocationWhenInUse = obj.ValueFromObject<bool>(LocationWhenInUseText);
                Messaging = obj.ValueFromObject<bool>(MessagingText);
            }
        }
    }
}
