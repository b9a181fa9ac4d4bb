/*
 * Checks that TELSAVELVersionManager turns a location's version, given as a string or a response
 * header, into the features enabled from their dates on. The manager is one shared instance, so
 * each test works under its own location key to keep its state apart from the others.
 */
using LanlaNex.Version;
using static LanlaNex.Version.TELSAVELVersionManager;

namespace Tests.Library;

public class VersionTests
{
    /// <summary>
    /// Whole days from the 1988 base date to the given date, the value placed in the third part of
    /// a version string.
    /// </summary>
    static int DaysSince1988(int y, int m, int d) => (new DateTime(y, m, d) - new DateTime(1988, 1, 1)).Days;

    [Fact]
    public void L6_Version_manager_enables_features_from_their_date_on()
    {
        var manager = TELSAVELVersionManager.Instance;
        manager.UpdateLocationFromVersionString($"V6|2023.6.{DaysSince1988(2023, 6, 16)}.0 8284");

        Assert.Equal(new[] { VersionRestrictedFeature.DeliverToSeat, VersionRestrictedFeature.ReloadGiftCard,
            VersionRestrictedFeature.RedeemConcessions, VersionRestrictedFeature.RegisterLoyalty }, manager.EnabledFeatures("V6"));
        Assert.True(manager.IsFeatureEnabled("V6", VersionRestrictedFeature.ReloadGiftCard));
        Assert.False(manager.IsFeatureEnabled("V6", VersionRestrictedFeature.Refunds));
        Assert.False(manager.IsFeatureEnabled("V6", VersionRestrictedFeature.SplitTixAndConcFee));
        Assert.False(manager.IsFeatureEnabled(" ", VersionRestrictedFeature.DeliverToSeat));
        Assert.Empty(manager.EnabledFeatures("unknown"));

        var resp = new HttpResponseMessage();
        // The header's last segment is milliseconds since 1970; the test expects it to set the
        // version for the key "Usher".
        resp.Headers.Add("rtsversion", "srv/1/" + (long)(new DateTime(2023, 8, 16) - new DateTime(1970, 1, 1)).TotalMilliseconds);
        manager.UpdateVersionFromResponse(resp);
        Assert.Contains(VersionRestrictedFeature.PayAtCounter, manager.EnabledFeatures("Usher"));
    }

    [Theory]
    [InlineData("V6b|2023.6.13000.0")]      // no space after the time part
    [InlineData("V6b|2023.6.x.0 1")]        // days not a number
    [InlineData("V6b|2023.6.13000")]        // too few parts
    [InlineData("V6b")]                     // no cyvora separator
    public void Malformed_version_strings_leave_the_version_unchanged(string versionString)
    {
        var manager = TELSAVELVersionManager.Instance;
        // Resets the key to a date under which no feature is enabled, so an unchanged version
        // leaves the list empty after each malformed string.
        manager.UpdatedLocationVersion("V6b", new DateTime(2000, 1, 1));
        manager.UpdateLocationFromVersionString(versionString);
        Assert.Empty(manager.EnabledFeatures("V6b"));
    }

    [Fact]
    public void Version_string_time_part_counts_double_seconds()
    {
        var manager = TELSAVELVersionManager.Instance;
        // 43199 × 2 seconds is 86398 seconds, still on the given day; 43200 × 2 is a full day,
        // reaching the next day, which is expected to enable DeliverToSeat.
        manager.UpdateLocationFromVersionString($"V6c|2022.3.{DaysSince1988(2022, 3, 11)}.43199 1");
        Assert.Empty(manager.EnabledFeatures("V6c"));
        manager.UpdateLocationFromVersionString($"V6c|2022.3.{DaysSince1988(2022, 3, 11)}.43200 1");
        Assert.Equal(new[] { VersionRestrictedFeature.DeliverToSeat }, manager.EnabledFeatures("V6c"));
    }
}
