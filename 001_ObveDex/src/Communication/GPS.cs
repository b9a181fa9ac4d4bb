/*
 * Turns a MAUI Location fix into a GPS_GET reply written as JSON: the constructor copies the fix
 * into a LanlaNex GPS object, and InteralToJson writes isEnabled and a nested GPS object. With no
 * fix, gps stays null and the reply still carries isEnabled.
 */
using Microsoft.Maui.Devices.Sensors;
using Newtonsoft.Json;
using LanlaNex.Extensions;
using LanlaNex.Web.GPS;

namespace ObveDex.Communication
{
    public class GPS : BaseResponse 
    {
        public const string type = "GPS_GET";
        public bool isEnabled;

        public LanlaNex.Web.GPS.GPS gps;

        public GPS(Location loc, bool isEnabled) : base(GPS.type)
        {
            if (loc != null)
            {
                // Only Accuracy is reduced to a plain number, 0 when absent; the other nullable
                // readings are passed on as they are.
                var coords = new LanlaNex.Web.GPS.GPS.Coordinates(
                    latitude: loc.Latitude,
                    longitude: loc.Longitude,
                    altitude: loc.Altitude,
                    accuracy: loc.Accuracy.GetValueOrDefault(),
                    altitudeAccuracy: loc.VerticalAccuracy,
                    heading: loc.Course,
                    speed: loc.Speed
                );

                // The timestamp is in whole seconds, so a fix 60.5 s after the epoch gives 60.
                this.gps = new LanlaNex.Web.GPS.GPS(
                    coords,
                    loc.Timestamp.ToUnixTimeSeconds()
                );
            }

            this.isEnabled = isEnabled;
        }




        protected override void InteralToJson(JsonTextWriter jw)
        {
            jw.Write("isEnabled", this.isEnabled);
            // Both branches give the GPS key a value, null when there is no fix.
            jw.WritePropertyName("GPS");
            if (this.gps != null)
            {
                jw.WriteStartObject();
                jw.Write("timestamp", this.gps.timestamp);
                jw.WritePropertyName("coords");
                jw.WriteStartObject();
                jw.Write("latitude", this.gps.coords.latitude);
                jw.Write("longitude", this.gps.coords.longitude);
                jw.Write("altitude", this.gps.coords.altitude);
                jw.Write("accuracy", this.gps.coords.accuracy);
                jw.Write("altitudeAccuracy", this.gps.coords.altitudeAccuracy);
                jw.Write("heading", this.gps.coords.heading);
                jw.Write("speed", this.gps.coords.speed);
                jw.WriteEndObject();
                jw.WriteEndObject();
            } else
            {
                jw.WriteNull();
            }
            
        }


    }
}
