/*
 * Immutable position reading shaped like a browser Geolocation result, a coords object plus a
 * timestamp, with JSON names bound through Newtonsoft.Json attributes.
 */
using Newtonsoft.Json;

namespace LanlaNex.Web.GPS
{
    public class GPS
    {
        [JsonProperty("coords")]
        public Coordinates coords { get; }
        [JsonProperty("timestamp")]
        public long timestamp { get; }

        /// <summary>
        /// Values are stored as given, with no range checks on coordinates or timestamp.
        /// </summary>
        public GPS(Coordinates coords, long timestamp)
        {
            this.coords = coords;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// Latitude, longitude and accuracy always hold a number. Altitude, altitudeAccuracy,
        /// heading and speed are nullable, so a reading without them stays null rather than
        /// becoming zero.
        /// </summary>
        public class Coordinates
        {
            [JsonProperty("latitude")]
            public double latitude { get; }
            [JsonProperty("longitude")]
            public double longitude { get; }
            [JsonProperty("altitude")]
            public double? altitude { get; }
            [JsonProperty("accuracy")]
            public double accuracy { get; }
            [JsonProperty("altitudeAccuracy")]
            public double? altitudeAccuracy { get; }
            [JsonProperty("heading")]
            public double? heading { get; }
            [JsonProperty("speed")]
            public double? speed { get; }

            public Coordinates(double latitude, double longitude, double? altitude, double accuracy, double? altitudeAccuracy, double? heading, double? speed)
            {
                this.latitude = latitude;
                this.longitude = longitude;
                this.altitude = altitude;
                this.accuracy = accuracy;
                this.altitudeAccuracy = altitudeAccuracy;
                this.heading = heading;
                this.speed = speed;
            }
        }
    }
}
