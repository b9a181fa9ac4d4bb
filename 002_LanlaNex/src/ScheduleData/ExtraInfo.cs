using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using LanlaNex.Version;

namespace LanlaNex.ScheduleData
{
    public class ExtraInfo
    {

        /// <summary>
        /// This is mispelled on the backend... that's why it doesn't match the convention for capitalizing
        /// </summary>
        [JsonPropertyName("amenitiyInfo")]
        public List<AmenityInfo> amentityInfo { get; set; }

        [JsonPropertyName("timeZoneOffsetMinutes")]
        public double timeZoneOffsetMinutes { get; set; }

        [JsonPropertyName("appRestaurantOnlyMode")]
        public bool appRestaurantOnlyMode { get; set; }

        [JsonPropertyName("payAtCounterEnabled")]
        public bool payAtCounterEnabled { get; }

        [JsonPropertyName("telsavelVersion")]
        public string telsavelVersion { get; }

        public ExtraInfo(List<AmenityInfo> amentityInfo, double timeZoneOffsetMinutes, bool appRestaurantOnlyMode, bool payAtCounterEnabled, string telsavelVersion)
        {
            // A missing list becomes empty so GetEnabledAmenities can filter without a null check.
            this.amentityInfo = amentityInfo ?? new List<AmenityInfo>();
            this.timeZoneOffsetMinutes = timeZoneOffsetMinutes;
            this.appRestaurantOnlyMode = appRestaurantOnlyMode;
            this.payAtCounterEnabled = payAtCounterEnabled;
            this.telsavelVersion = telsavelVersion;

            // Update the TELSAVEL version manager if a version is provided
            if (!string.IsNullOrWhiteSpace(telsavelVersion))
            {
                // Every ExtraInfo built with a non-blank version updates the shared version
                // manager, including ones System.Text.Json creates through this constructor. A
                // null or whitespace version leaves it unchanged.
                TELSAVELVersionManager.Instance.UpdateLocationFromVersionString(telsavelVersion);
            }
        }

        // Helper method to get enabled amenities for a specific location
        public List<AmenityInfo> GetEnabledAmenities(AmenityInfo.disclaimerWarningLocation loc)
        {
            // Returns a new list, empty when nothing matches both enabled and location.
            return amentityInfo.Where(a => a.disclaimerEnabled && a.disclaimerLocation == loc).ToList();
        }
    }
}
