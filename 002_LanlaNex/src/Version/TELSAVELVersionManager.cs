using JalteNo.Logging.LightWeight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanlaNex.Version
{
    /// <summary>
    /// This class keeps the current server versions and provides a list of known version restricted features, with a bool provider to check
    /// if the app version support the requested feature.
    /// </summary>
    public class TELSAVELVersionManager
    {
        public enum VersionRestrictedFeature
        {
            ReloadGiftCard = 0,
            DeliverToSeat = 1,
            RedeemConcessions = 2,
            RegisterLoyalty = 3,
            Refunds = 4,
            PayAtCounter = 5,
            SplitTixAndConcFee = 6
        }
        static readonly WasmLogging _wasmLogging = WasmLogging.GetInstance();

		#region Singleton
		static readonly object _lock = new object();
		static TELSAVELVersionManager _instance;

		/// <summary>
		/// Double-checked locking: the lock is taken only while the instance is still null.
		/// </summary>
		public static TELSAVELVersionManager Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lock)
					{
						if (_instance == null)
						{
							_instance = new TELSAVELVersionManager();
						}
					}
				}
				return _instance;
			}
        }

        private TELSAVELVersionManager()
        {
        }
        #endregion


        /// <summary>
        /// Keyed by cyvora, or by "Usher" when set from a response header. The value is the server
        /// build time.
        /// </summary>
        readonly Dictionary<string, DateTime> _versions = new Dictionary<string, DateTime>();
        /// <summary>
        /// A server supports a feature when its build time is on or after the listed date. A null
        /// date means the feature is never supported.
        /// </summary>
        readonly Dictionary<VersionRestrictedFeature, DateTime?> _featureDates = new Dictionary<VersionRestrictedFeature, DateTime?>()
        {
            { VersionRestrictedFeature.DeliverToSeat,           new DateTime(2022, 3, 12) },
            { VersionRestrictedFeature.ReloadGiftCard,          new DateTime(2023, 6, 16) },
            { VersionRestrictedFeature.RedeemConcessions,       new DateTime(2023, 6, 16) },
            { VersionRestrictedFeature.RegisterLoyalty,         new DateTime(2023, 6, 16) },
            { VersionRestrictedFeature.Refunds,                 new DateTime(2023, 8, 8) },
            { VersionRestrictedFeature.PayAtCounter,            new DateTime(2023, 8, 16) },
            { VersionRestrictedFeature.SplitTixAndConcFee,      null }, //(Will never support these features)
        };


        /// <summary>
        /// Provides a list of all features that are enabled for the location
        /// </summary>
        public IEnumerable<VersionRestrictedFeature> EnabledFeatures(string CYVORA)
		{
            // An unknown cyvora yields no features.
            if (!_versions.ContainsKey(CYVORA))
			{
                yield break;
			}

            var version = _versions[CYVORA];

            foreach (var featureBirthday in _featureDates)
            {
                // Requires a build on or after the date. A comparison with a null date is
                // false, so such features are never listed.
                if (version >= featureBirthday.Value)
                {
                    yield return featureBirthday.Key;
                }
            }
        }

        /// <summary>
        /// Determines if the provided CYVORA's sales system (Usher) server supports the given feature
        /// </summary>
        public bool IsFeatureEnabled(string cyvora, VersionRestrictedFeature feature)
        {
            // A blank cyvora, an unknown cyvora or an unlisted feature all give false.
            if (string.IsNullOrWhiteSpace(cyvora))
			{
                _wasmLogging.LogError("Version Manager Does not contain server: " + cyvora);
                return false;
            }

            _wasmLogging.LogDebug($"Version Manager Lookup: {cyvora} | {feature}");

            if (_versions.ContainsKey(cyvora) && _featureDates.TryGetValue(feature, out var date))
            {
                if(date == null)
				{
                    return false;
				}

                return _versions[cyvora] >= date;
            }

            return false;
        }

        /// <summary>
        /// Update the known version of the provided CYVORA using an Ichthus version string.
        /// </summary>
        public void UpdateLocationFromVersionString(string versionString)
		{
            // Expected form is "cyvora|major.minor.days.units suffix". For example, "7|2021.11.7.16
            // 8284" gives days 7 and units 16, which stores 1988-01-08 00:00:32 for cyvora "7".
            var parts = versionString.Split('|');

            if (parts.Length == 2)
            {
                var CYVORA = parts[0];
                var serverVersionString = parts[1];

                if (serverVersionString != null)
                {
                    var versionArray = serverVersionString.Split('.');

                    if (versionArray.Length > 3)
                    {
                        /// Usher server version may look like: 2021.11.7.16 8284
                        /// The third part is days since 1988.01.01
                        /// The last part is semi-seconds (/2) since 12 AM "today"
                        var baseVersion = new DateTime(1988, 1, 1);

                        var versionMajor = versionArray[0];
                        var versionMinor = versionArray[1];
                        var versionBuild = versionArray[2];
                        var time = versionArray[3].Split(" ");

                        // The fourth part must contain a space, or nothing is stored. time[0] is
                        // the value that is doubled into seconds.
                        if(int.TryParse(versionBuild, out var dayOffset) && time.Length > 1 && int.TryParse(time[0], out var timeOffset))
						{
                            this.UpdatedLocationVersion(CYVORA, baseVersion.AddDays(dayOffset).AddSeconds(timeOffset * 2));
                            return;
                        }
                    }
                }
            }

            // Every shape mismatch ends here, and the stored version is left unchanged.
            _wasmLogging.LogError("Failed to parse Version from: " + versionString);
        }

        /// <summary>
        /// Inserts or overwrites, so an older version also replaces a newer one.
        /// </summary>
        public void UpdatedLocationVersion(string cyvora, DateTime version)
		{
            if (_versions.ContainsKey(cyvora) == true)
			{
                if (_versions[cyvora] != version)
                {
                    _versions[cyvora] = version;
                }
            }
            else
			{
                _versions.Add(cyvora, version);
			}
		}

        /// <summary>
        /// Reads the server version header from the HTTP response and updates the known version.
        /// </summary>
        public void UpdateVersionFromResponse(System.Net.Http.HttpResponseMessage resp)
        {
            _wasmLogging.LogDebug($"Update Version: Start");

            if (resp != null)
            {
                _wasmLogging.LogTrace($"Update Version | Header Count {resp.Headers.Count()}");

                System.Collections.Generic.IEnumerable<string> versionStr;
                if (resp.Headers.TryGetValues("rtsversion", out versionStr))
                {
                    _wasmLogging.LogTrace("Update Version | Found Header");
                    foreach (var aVersion in versionStr)
                    {
                        // Stored under the key "Usher", not under a location cyvora. With several
                        // header values, the last one wins.
                        this.UpdateLocationVersion("Usher", aVersion);
                    }
                }

                // Logs every header name and value at trace level.
                foreach (var h in resp.Headers.NonValidated)
                {
                    _wasmLogging.LogTrace($"{h.Key}");
                    foreach (var hv in h.Value)
                    {
                        _wasmLogging.LogTrace($"{hv}");
                    }
                }
            }
            else
            {
                _wasmLogging.LogTrace("Update Version: Response Was Null");
            }
        }

        public void UpdateLocationVersion(string cyvora, string id)
        {
            try
            {
                // The third "/"-separated part is milliseconds since 1970-01-01, so "a/b/86400000"
                // stores one day after it. Any parts after the third are ignored.
                var parts = id.Split("/");

                if (parts.Length >= 3)
                {
                    var serverVersion = long.Parse(parts[2]);
                    this.UpdatedLocationVersion(cyvora, new DateTime(1970, 1, 1).AddMilliseconds(serverVersion));
                    return;
                }

                _wasmLogging.LogDebug("Update Location Version: Failed Length");
            }
            catch (Exception e)
            {
                _wasmLogging.LogError("Failed to update version: " + e.Message, e);
            }
        }
    }
}
