/*
 * Adds geofences through GEOFENCE_ADD and checks the platform registration line, which transitions
 * reach the page and the notification, the removal of single-use and expired fences, and what
 * stays in GeofenceStorageManager.
 */
using ObveDex.GeoFencing;
using static Tests.App.AppHost;

namespace Tests.App;

public class GeofenceTests
{
    /// <summary>
    /// Builds one GEOFENCE_ADD message. Only the guid, the time window and the three flags vary,
    /// with dates in sortable "s" form and notification id 7.
    /// </summary>
    static string Add(string guid, DateTime start, DateTime end, bool entry, bool exit, bool singleUse) =>
        $$"""{"type":"GEOFENCE_ADD","geofence":{"lat":40.5,"lon":-75.25,"radiusInMeters":150,"guid":"{{guid}}"},"notification":{"id":7,"title":"Welcome","description":"Popcorn is ready","group":"lobby"},"startDate":"{{start:s}}","endDate":"{{end:s}}","notifyOnEntry":{{(entry ? "true" : "false")}},"notifyOnExit":{{(exit ? "true" : "false")}},"isSingleUse":{{(singleUse ? "true" : "false")}}}""";

    [Fact]
    public void A25_Geofence_is_stored_registered_and_reported_once()
    {
        var now = DateTime.Now;
        var log = Run("grant android.permission.POST_NOTIFICATIONS", Add("g-once", now.AddHours(-1), now.AddDays(1), entry: true, exit: false, singleUse: true),
            "geofence g-once exit", "geofence g-once enter", "geofence g-once enter");

        // A fence asked for entry only is registered with transitions=1.
        Assert.Equal("geofence added g-once 40.5,-75.25 r150 transitions=1", log[0]);
        var response = Assert.Single(PageMessages(log));
        // The exit is ignored because notifyOnExit is false. The first enter answers with
        // transition 1, and the second enter gets nothing because the single-use fence has been
        // removed by then.
        Assert.Equal(("GEOFENCE_RESPONSE", 1, "g-once", 7), ((string)response["type"]!, (int)response["geofenceTransition"]!,
            (string)response["triggeredFences"]![0]!["geofence"]!["guid"]!, (int)response["triggeredFences"]![0]!["notification"]!["id"]!));
        Assert.Contains("notification 7 Welcome | Popcorn is ready | [lobby]", log);
        Assert.Equal("geofence removed g-once", log[^1]);
        Assert.Null(GeofenceStorageManager.Instance.GetStoredData("g-once"));
    }

    [Fact]
    public void Geofences_follow_their_time_window_and_expiry()
    {
        var now = DateTime.Now;
        // The enter on g-later is dropped because its window has not started yet. g-lasting is not
        // single-use, so it reports both exits with transition 2.
        var log = Run("deny android.permission.POST_NOTIFICATIONS",
            Add("g-later", now.AddDays(1), now.AddDays(2), entry: true, exit: true, singleUse: false),
            Add("g-lasting", now.AddHours(-1), now.AddDays(1), entry: false, exit: true, singleUse: false),
            "geofence g-later enter", "geofence g-lasting exit", "geofence g-lasting exit");

        Assert.Equal(new[] { ("g-lasting", 2), ("g-lasting", 2) }, PageMessages(log).Select(m => ((string)m["triggeredFences"]![0]!["geofence"]!["guid"]!, (int)m["geofenceTransition"]!)));
        // With notifications denied, the fence still reaches the page, but the notification is
        // logged as not shown.
        Assert.Contains("notification 7 not shown: no permission", log);
        Assert.NotNull(GeofenceStorageManager.Instance.GetStoredData("g-lasting"));

        // A stored fence whose end date has passed is dropped, here and from the platform, at the next transition.
        Assert.Contains("geofence removed g-expired", Run(Add("g-expired", now.AddDays(-2), now.AddDays(-1), true, true, false), "geofence g-lasting exit"));
        Assert.Null(GeofenceStorageManager.Instance.GetStoredData("g-expired"));
    }
}
