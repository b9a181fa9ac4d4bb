/*
 * Data shapes for a chain's app configuration and for one location's schedule, with
 * System.Text.Json property names. Chain's constructor takes an already built ChainInformation,
 * whose own constructor has stamped each location with the chain id. Chain then marks locations
 * missing from theatreFilterList as unavailable and removes locations at 0,0 from that shared
 * list, so filteredLocations reflects both steps. ScheduleLocation links its titles and shows back
 * to itself when built, and sortTitlesAndShows orders them in place when it is called.
 */
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using LanlaNex.Version;
using JalteNo.Logging.LightWeight;

namespace LanlaNex.ScheduleData
{
    public class Chain
    {
        [JsonPropertyName("appTitle")]
        public string apptitle { get; set; }
        [JsonPropertyName("appleLoginEnabled")]
        private bool? _appleLoginEnabled { get; set; } // Needs to be nullable to prevent failure when not set, but != null so that it doesn't break existing apps (they should default to false)
        [JsonPropertyName("theatreFilterList")]
        public List<string> theatreFilterList { get; set; }
        /// <summary>
        /// Non-nullable copy of _appleLoginEnabled, which the constructor sets with null turned
        /// into false.
        /// </summary>
        public bool appleLoginEnabled { get; set; }
        [JsonPropertyName("webPushPublicKey")]
        public string firebaseVapidKey { get; set; }
        [JsonPropertyName("chainId")]
        public string chainId { get; set; }
        [JsonPropertyName("logoBackgroundForAnimation")]
        public string logoBackgroundForAnimation { get; set; }
        [JsonPropertyName("themeBriteness")]
        public string themeBriteness { get; set; }
        [JsonPropertyName("themePrimarySwatch")]
        public string themePrimarySwatch { get; set; }
        [JsonPropertyName("googleClientId")]
        public string googleClientId { get; set; }
        [JsonPropertyName("fbConfig")]
        public FireBaseConfig fbConfig { get; set; }
        [JsonPropertyName("chainInfo")]
        public ChainInformation chainInfo { get; set; }
        
        /// <summary>
        /// Get-only, so only the constructor can assign themeColor and primaryTextColor.
        /// </summary>
        [JsonPropertyName("themeColor")]
        public string themeColor { get; }
        [JsonPropertyName("primaryTextColor")]
        public string primaryTextColor { get; }

        [JsonPropertyName("extraInfo")]
        public Chain_ExtraInfo extraInfo { get; set; }

        /// <summary>
        /// This is to format a Logo Background color that we set for backgrounds where logo transparency is going to animate.
        /// </summary>
        public string formattedLogoBackground
		{
            get
			{
                // A null cache means either not yet computed or not parseable, so a background
                // without four number runs is parsed again on every read and keeps returning null.
                if (_formattedLogoBackground == null)
				{
                    // Only runs of decimal digits are kept; separators and every other character
                    // are ignored, and a null logoBackgroundForAnimation is read as empty.
                    Regex r = new Regex(@"(?:\d{1,})");
                    var result = r.Matches(logoBackgroundForAnimation ?? string.Empty);

                    try
					{
                        // The first number is alpha on a 0 to 255 scale, followed by red, green
                        // and blue. For example, "128,0,64,255" gives rgba(0, 64, 255, …) with
                        // alpha 128/255, about 0.502. Numbers after the fourth are ignored, and
                        // colour values over 255 pass through unchanged.
                        if (result.Count >= 4)
						{
                            double alpha = (int.Parse(result[0].Value) / 255.0);
                            int red = int.Parse(result[1].Value);
                            int green = int.Parse(result[2].Value);
                            int blue = int.Parse(result[3].Value);

                            // InvariantCulture keeps the decimal separator a dot whatever the
                            // current culture is.
                            _formattedLogoBackground = $"rgba({red}, {green}, {blue}, {alpha.ToString(System.Globalization.CultureInfo.InvariantCulture)})";
                        }
                    }
                    catch (Exception e)
					{
                        // int.Parse throws OverflowException for a digit run too large for int;
                        // the message goes to the console and the getter returns null.
                        Console.WriteLine(e.Message);
					}
                }

                return _formattedLogoBackground;
			}
		}
        /// <summary>
        /// Backing cache for formattedLogoBackground. It is public, so a value assigned here is
        /// returned as-is without parsing.
        /// </summary>
        public string _formattedLogoBackground = null;

        /// <summary>
        /// chainInfo and its locations list must both be non-null, because both are dereferenced.
        /// </summary>
        public Chain(string apptitle, string chainId, string logoBackgroundForAnimation, string themeBriteness, string themePrimarySwatch, string themeColor, string googleClientId, FireBaseConfig fbConfig, ChainInformation chainInfo, bool? appleLoginEnabled, string webPushPublicKey, List<string> theatreFilterList, string primaryTextColor, Chain_ExtraInfo extraInfo)
        {
            this.apptitle = apptitle;
            this.chainId = chainId;
            this.logoBackgroundForAnimation = logoBackgroundForAnimation;
            this.themeBriteness = themeBriteness;
            this.themePrimarySwatch = themePrimarySwatch;
            this.googleClientId = googleClientId;
            this.fbConfig = fbConfig;
            this.themeColor = themeColor;
            this.chainInfo = chainInfo;
            this._appleLoginEnabled = appleLoginEnabled;
            this.appleLoginEnabled = this._appleLoginEnabled ?? false;
            this.firebaseVapidKey = webPushPublicKey;
            this.theatreFilterList = theatreFilterList;
            this.primaryTextColor = primaryTextColor;

            // Removals are collected first, because removing from chainInfo.locations while the
            // foreach enumerates it would throw InvalidOperationException.
            List<TELSAVELLocation> locationsToRemove = new List<TELSAVELLocation>();

            foreach (TELSAVELLocation location in chainInfo.locations)
            {
                // A null filter list leaves every location available. Otherwise a location whose
                // cyvora is not listed stays in the list but is marked unavailable.
                if (theatreFilterList != null && !theatreFilterList.Contains(location.cyvora))
				{
                    location.isAvailable = false;
				}

                // Only an exact 0,0 pair removes a location; a single zero coordinate keeps it.
                // The removal changes the list held by chainInfo itself, not a copy.
                if (location.lat == 0 && location.lon == 0)
				{
                    locationsToRemove.Add(location);
				}
            }

            foreach (TELSAVELLocation location in locationsToRemove)
			{
                chainInfo.locations.Remove(location);
			}

            this.extraInfo = extraInfo;
        }
    }
    public class ChainInformation
    {
        [JsonPropertyName("chainId")]
        public string chainId { get; set; }
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("mainCyvora")]
        public string mainCyvora { get; set; }
        [JsonPropertyName("locations")]
        public List<TELSAVELLocation> locations { get; set; }
        [JsonPropertyName("appInfo")]
        public List<AppInfo> appInfo { get; set; }

        /// <summary>
        /// Builds a new list on every read, so changes to the returned list do not reach locations;
        /// a null locations list throws.
        /// </summary>
        public List<TELSAVELLocation> filteredLocations
        {
            get => locations.Where(a => a.isAvailable).ToList();
        }

        public ChainInformation(string chainId, string name, string mainCyvora, List<TELSAVELLocation> locations, List<AppInfo> appInfo)
        {
            this.chainId = chainId;
            this.name = name;
            this.mainCyvora = mainCyvora;
            this.locations = locations;
            this.appInfo = appInfo;

            // Overwrites any chainId the locations already carry; locations must be non-null.
            foreach (TELSAVELLocation location in locations)
			{
                location.chainId = chainId;
			}
        }
    }
    public class Chain_ExtraInfo
	{
        [JsonPropertyName("disableGoogleLogin")]
        public bool? disableGoogleLogin { get; }
        
        [JsonPropertyName("androidSettings")]
        public AndroidSettings androidSettings { get; }

        public Chain_ExtraInfo(bool? disableGoogleLogin, AndroidSettings androidSettings)
		{
            this.disableGoogleLogin = disableGoogleLogin;
            this.androidSettings = androidSettings;
        }
	}
    public class AndroidSettings
    {
        [JsonPropertyName("disableGoogleLogin")]
        public bool? disableGoogleLogin { get; }

        public AndroidSettings(bool? disableGoogleLogin)
        {
            this.disableGoogleLogin = disableGoogleLogin;
        }
    }
    public class AppInfo
    {
        [JsonPropertyName("bundleId")]
        public string bundleId { get; set; }
        [JsonPropertyName("filters")]
        public List<string> filters { get; set; }

        public AppInfo(string bundleId, List<string> filters)
                {
            this.bundleId = bundleId;
            this.filters = filters;
        }
    }
    public class TELSAVELLocation
    {
        /// <summary>
        /// A field rather than a property, filled in by ChainInformation's constructor instead of
        /// this class's constructor.
        /// </summary>
        [JsonPropertyName("chainId")]
        public string chainId;
        [JsonPropertyName("cyvora")]
        public string cyvora { get; set; }
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("address")]
        public string address { get; set; }
        [JsonPropertyName("city")]
        public string city { get; set; }
        [JsonPropertyName("state")]
        public string state { get; set; }
        [JsonPropertyName("postal")]
        public string postal { get; set; }
        [JsonPropertyName("lat")]
        public double lat { get; set; }
        [JsonPropertyName("lon")]
        public double lon { get; set; }
        [JsonPropertyName("port")]
        public int? port { get; set; }

        [JsonIgnore]
        public double? distance { get; set; }

        [JsonIgnore]
        public bool isTestAccount;

        /// <summary>
        /// Starts true; Chain's constructor clears it for locations outside theatreFilterList, and
        /// filteredLocations keeps only those still true.
        /// </summary>
        [JsonIgnore]
        public bool isAvailable = true;

        public TELSAVELLocation(string cyvora, string name, string address, string city, string state, string postal, double lat, double lon, int? port)
        {
            this.cyvora = cyvora;
            this.name = name;
            this.address = address;
            this.city = city;
            this.state = state;
            this.postal = postal;
            this.lat = lat;
            this.lon = lon;
            this.port = port;

            // These cyvora values mark test accounts. The comparison is an exact string match, so
            // padded or reformatted values are not flagged.
            if (cyvora == "5" || cyvora == "19713" || cyvora == "80099" || cyvora == "500636" || cyvora == "165354" || cyvora == "321033")
			{
                isTestAccount = true;
			}
            else
			{
                isTestAccount = false;
			}
        }
    }
    /// <summary>
    /// Web client settings for Firebase, all held as strings and stored exactly as passed in.
    /// </summary>
    public class FireBaseConfig
    {
        [JsonPropertyName("apiKey")]
        public string apiKey { get; set; }
        [JsonPropertyName("authDomain")]
        public string authDomain { get; set; }
        [JsonPropertyName("databaseURL")]
        public string databaseURL { get; set; }
        [JsonPropertyName("projectId")]
        public string projectId { get; set; }
        [JsonPropertyName("storageBucket")]
        public string storageBucket { get; set; }
        [JsonPropertyName("messagingSenderId")]
        public string messagingSenderId { get; set; }
        [JsonPropertyName("appId")]
        public string appId { get; set; }
        [JsonPropertyName("measurementId")]
        public string measurementId { get; set; }

        public FireBaseConfig(string apiKey, string authDomain, string databaseURL, string projectId, string storageBucket, string messagingSenderId, string appId, string measurementId)
        {
            this.apiKey = apiKey;
            this.authDomain = authDomain;
            this.databaseURL = databaseURL;
            this.projectId = projectId;
            this.storageBucket = storageBucket;
            this.messagingSenderId = messagingSenderId;
            this.appId = appId;
            this.measurementId = measurementId;
        }
    }
    /// <summary>
    /// Wrapper that holds a single location under the "location" key.
    /// </summary>
    public class Schedule
    {
        [JsonPropertyName("location")]
        public ScheduleLocation location { get; set; }

        public Schedule(ScheduleLocation location)
        {
            this.location = location;
        }
    }
    public class ScheduleLocation {
        [JsonPropertyName("cyvora")]
        public string cyvora { get; set; }
        [JsonPropertyName("name")]
        public string name { get; set; }
        [JsonPropertyName("address")]
        public string address { get; set; }
        [JsonPropertyName("city")]
        public string city { get; set; }
        [JsonPropertyName("state")]
        public string state { get; set; }
        [JsonPropertyName("postal")]
        public string postal { get; set; }
        [JsonPropertyName("lat")]
        public double lat { get; set; }
        [JsonPropertyName("lon")]
        public double lon { get; set; }
        [JsonPropertyName("timeZoneOffset")]
        public double? timeZoneOffset { get; set; }
        [JsonPropertyName("enableConcWithoutTicketPurchase")]
        public bool enableConcWithoutTicketPurchase { get; set; }
        [JsonPropertyName("salesAfterShowtimeMinutes")]
        public int salesAfterShowtimeMinutes { get; set; }
        [JsonPropertyName("Amenitys")]
        public List<Amenity> amenities { get; set; }
        [JsonPropertyName("Titles")]
        public List<Title> titles { get; set; }
        [JsonPropertyName("places")]
        public List<Place> places { get; set; }
        [JsonPropertyName("Graphics")]
        public List<Graphic> graphics { get; set; }
        /// <summary>
        /// Get-only, so giftSettings and extraInfo are fixed by the constructor.
        /// </summary>
        [JsonPropertyName("GiftSettings")]
        public GiftSettings giftSettings { get; }
        [JsonPropertyName("extraInfo")]
        public ExtraInfo extraInfo { get; }

        [JsonIgnore]
        public bool IsTimeZoneCheckAvail
        {
            get
			{
                // The result depends only on extraInfo being present. timeZoneOffsetMinutes is
                // read and discarded, so its value never changes the answer.
                if(extraInfo is null)
				{
                    return false;
				}

                _ = extraInfo.timeZoneOffsetMinutes;

                return true;
			}
		}

        /// <summary>
        /// False when extraInfo is null or when the flag gives no value.
        /// </summary>
        public bool isRestaurantOnly => extraInfo?.appRestaurantOnlyMode ?? false;
        
        public ScheduleLocation(string cyvora, string name, string address, string city, string state, string postal, double lat, double lon, bool enableConcWithoutTicketPurchase, int salesAfterShowtimeMinutes, double? timeZoneOffset, List<Amenity> amenitys, List<Title> titles, List<Place> places, List<Graphic> graphics, GiftSettings GiftSettings, ExtraInfo extraInfo)
        {
            this.cyvora = cyvora;
            this.name = name;
            this.address = address;
            this.city = city;
            this.state = state;
            this.postal = postal;
            this.lat = lat;
            this.lon = lon;
            this.timeZoneOffset = timeZoneOffset;
            this.enableConcWithoutTicketPurchase = enableConcWithoutTicketPurchase;
            this.salesAfterShowtimeMinutes = salesAfterShowtimeMinutes;
            this.amenities = amenitys;
            this.titles = titles;
            this.places = places;
            this.graphics = graphics;
            this.giftSettings= GiftSettings;
            this.extraInfo = extraInfo;

            // Each title and show gets a back reference, so they can reach this location's
            // sales minutes and time zone offset.
            foreach (Title title in titles ?? new List<Title>())
            {
                title.parent = this;
                title.shows?.ForEach(show => show.parent = title);
            }
        }

        public void sortTitlesAndShows()
        {
            // Unlike the constructor, this requires titles and every title's shows to be non-null.
            // A null title text on the left side of a comparison throws NullReferenceException.
            titles.Sort(delegate (Title a, Title b)
            {
                // string.CompareTo uses the current culture, and List.Sort is unstable, so titles
                // with equal text may swap places.
                return a.title.CompareTo(b.title);
            });
            
            foreach (Title title in titles)
            {
                title.shows.Sort(delegate (Show a, Show b)
                {
                    // Shows within each title are put in ascending time order.
                    return a.time.CompareTo(b.time);
                });
            }
        }
    }
}
