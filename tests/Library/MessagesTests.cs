/*
 * Round-trips the page and app message types: each one is built from arguments, written with
 * ToJson, parsed back into a JObject and read through its JSON constructor, so a field renamed on
 * only one side fails here. A second test feeds in missing, wrong-typed and out-of-range values to
 * check each reader's fallback, and checks the geofence time window against the real clock. The
 * last test starts a local sender info server on a free port, points the client at it, and asks
 * with tokens built for several users.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using LanlaNex.AppShellCrossComm;
using LanlaNex.AppWebCrossComm;
using LanlaNex.WebApi.Notifications;
using Newtonsoft.Json.Linq;
using static LanlaNex.AppWebCrossComm.PermissionCheck;

namespace Tests.Library;

public class MessagesTests
{
    static JObject J(string json) => JObject.Parse(json);

    [Fact]
    public void L19_Page_app_messages_read_back_what_they_write()
    {
        // Every constructor argument, including the nullable duration and the alarm flag, must
        // survive the trip.
        var calendar = new Calendar.Event(J(new Calendar.Event(1, "Dune", "IMAX", "Main", 1718000000, 9000, "America/New_York", true).ToJson()));
        Assert.Equal(("Dune", "IMAX", "Main", 1718000000L, (long?)9000, "America/New_York", true), (calendar.title, calendar.desc, calendar.location, calendar.startDate, calendar.durationInSeconds, calendar.timezone, calendar.hasAlarm));
        var calendarResp = new Calendar.Response(J(new Calendar.Response(true, false, "ok").ToJson()));
        Assert.Equal((true, false, "ok"), (calendarResp.worked, calendarResp.isDisabled, calendarResp.message));
        var disabled = new Calendar.Response(J(new Calendar.Response(false, true, "").ToJson()));
        Assert.Equal((false, true), (disabled.worked, disabled.isDisabled));

        var bleResp = new BLE.StartResp(J(new BLE.StartResp(true, true).ToJson()));
        Assert.Equal((true, true), (bleResp.worked, bleResp.isDisabled));
        // Only a MAC filter is given here, and the read-back must hold that single entry.
        var start = new BLE.Start(J(new BLE.Start(5000, 1, new() { "AA:BB" }).ToJson()));
        Assert.Equal((5000, 1, "AA:BB"), (start.DurationMS, start.scanType, start.macAddressFilter!.Single()));
        var id = Guid.NewGuid();
        // The record bytes are checked on their own, because a tuple would compare the arrays by
        // reference while Assert.Equal compares their contents.
        var device = new BLE.BLE_Device(J(new BLE.BLE_Device(id, "Beacon", -60, 2, new() { new(255, new byte[] { 1, 2, 3 }) }).ToJson()));
        Assert.Equal((id, "Beacon", -60, 2, 255), (device.id, device.name, device.Rssi, device.state, device.records[0].type));
        Assert.Equal(new byte[] { 1, 2, 3 }, device.records[0].Data);

        var nfc = new NFC.StartResp(J(new NFC.StartResp(false, true).ToJson()));
        Assert.Equal((false, true), (nfc.worked, nfc.isDisabled));
        // The expected array maps 3 to Granted, 1 to Denied, 2 to Disabled, 4 to Restricted, 5 to
        // Limited and 0 to Unknown.
        var permissions = new Response(J(new Response(3, 1, 2, 4, 5, 0, 3).ToJson()));
        Assert.Equal(new[] { AppPermissionStatus.Granted, AppPermissionStatus.Denied, AppPermissionStatus.Disabled, AppPermissionStatus.Restricted, AppPermissionStatus.Limited, AppPermissionStatus.Unknown, AppPermissionStatus.Granted },
            new[] { permissions.CalendarWrite, permissions.Camera, permissions.LocationWhenInUse, permissions.Messaging, permissions.CoarseLocation, permissions.FineLocation, permissions.BLE });
        var request = new Request(J(new Request(true, false, true, false).ToJson()));
        Assert.Equal((true, false, true, false), (request.CalendarWrite, request.Camera, request.LocationWhenInUse, request.Messaging));

        Assert.Equal(2, new AccessCameraPermission.Response(J(new AccessCameraPermission.Response(2).ToJson())).permission);
        Assert.Equal(3, new AccessLocationAlwaysPermission.Response(J(new AccessLocationAlwaysPermission.Response(3).ToJson())).permission);
        // A null minor must stay null instead of becoming 0.
        var beacon = new BeaconRanging.Request(J(new BeaconRanging.Request("f7826da6", 1, null).ToJson()));
        Assert.Equal(("f7826da6", (ushort?)1, (ushort?)null), (beacon.uuid, beacon.major, beacon.minor));
        var log = new FirebaseEventLog.Request(J(new FirebaseEventLog.Request("{\"seat\":1}", "purchase").ToJson()));
        Assert.Equal(("{\"seat\":1}", "purchase"), (log.data, log.dataType));
        Assert.Equal("tok-1", new FirebaseToken.GetTokenResponse(J(new FirebaseToken.GetTokenResponse("tok-1").ToJson())).token);
        Assert.Equal("555", new PhoneDialer.Request(J(new PhoneDialer.Request("555").ToJson())).phoneNumber);
        Assert.Equal("https://x.example", new WebLink.Request(J(new WebLink.Request("https://x.example").ToJson())).link);
        var share = new ShareIntent(J(new ShareIntent("T", "S", "X", "https://u.example").ToJson()));
        Assert.Equal(("T", "S", "X", "https://u.example"), (share.Title, share.Subject, share.Text, share.Uri));
        // Only the type tag is checked for this message.
        Assert.Equal("APP_RATING", J(new AppRating.Request("id").ToJson())["type"]!.Value<string>());

        // The last three flags are entry, exit and single use, in that order, as the read-back
        // below confirms.
        var fence = new Geofence.AddRequest(new Geofence(40.5, -75.25, 150, "g-1", 0), new Notification(7, "Welcome", "sub", "desc", "grp"),
            new DateTime(2026, 1, 1), new DateTime(2027, 1, 1), true, false, true);
        var added = new Geofence.AddRequest(J(fence.ToJson()));
        Assert.Equal((40.5, -75.25, 150f, "g-1", "Welcome", "grp", true, false, true), (added.geofence.lat, added.geofence.lon, added.geofence.radiusInMeters, added.geofence.guid,
            added.notification!.title, added.notification.group, added.notifyOnEntry, added.notifyOnExit, added.isSingleUse));
        Assert.Equal(new DateTime(2027, 1, 1), added.endDate);
        // A trigger response carries whole add requests as its fences. The failure case has an
        // error code and no fences.
        var trigger = new Geofence.TriggerResponse(J(new Geofence.TriggerResponse(1, null, null, new() { fence }).ToJson()));
        Assert.Equal((1, (int?)null, "g-1"), (trigger.GeofenceTransition, trigger.ErrorCode, trigger.triggeredFences.Single().geofence.guid));
        Assert.Equal(4, new Geofence.TriggerResponse(J(new Geofence.TriggerResponse(2, 4, "lost", null).ToJson())).ErrorCode);
    }

    [Fact]
    public void Messages_read_missing_and_odd_values_by_their_rules()
    {
        // -1 and 6 are outside the known codes and null is absent, so all three read as Unknown,
        // while 5 stays Limited.
        var permissions = new Response(-1, 6, null, 5, 0, 3, 2);
        Assert.Equal((AppPermissionStatus.Unknown, AppPermissionStatus.Unknown, AppPermissionStatus.Unknown, AppPermissionStatus.Limited),
            (permissions.CalendarWrite, permissions.Camera, permissions.LocationWhenInUse, permissions.Messaging));
        // A missing permission reads as -1 and a non-numeric one as -2, so the two cases can be
        // told apart.
        Assert.Equal(-1, new AccessCameraPermission.Response(J("{}")).permission);
        Assert.Equal(-2, new AccessLocationAlwaysPermission.Response(J("""{"permission":"x"}""")).permission);
        Assert.Equal(string.Empty, new FirebaseToken.GetTokenResponse(J("{}")).token);
        // An empty guid filter and no MAC filter leave macAddressFilter null instead of an empty
        // list.
        Assert.Null(new BLE.Start(J("""{"durationMS":1,"guidFilter":[]}""")).macAddressFilter);
        // A device with no name reads as an empty string, and a record with no data as an empty
        // byte array.
        var bare = new BLE.BLE_Device(J("""{"records":[{"type":1}]}"""));
        Assert.Equal((string.Empty, 0), (bare.name, bare.records[0].Data.Length));
        // Data that cannot be read throws FormatException instead of falling back to empty.
        Assert.Throws<FormatException>(() => new BLE.BLE_Device(J("""{"records":[{"type":1,"data":"*"}]}""")));
        // A whitespace title and an empty uri count as no data.
        Assert.False(new ShareIntent(J("""{"title":" ","uri":""}""")).hasData);
        // A worked value that is not a boolean reads as false.
        Assert.False(new Calendar.Response(J("""{"message":"m","worked":"x"}""")).worked);

        var now = DateTime.Now;
        // Builds a request where only the time window changes.
        Geofence.AddRequest Window(DateTime from, DateTime to) => new(new Geofence(0, 0, 1, "g", 0), null, from, to, true, true, false);
        // isInTime holds only while now lies between start and end. A window wholly in the future
        // or the past fails, and so does a request with no dates.
        Assert.True(Window(now.AddHours(-1), now.AddHours(1)).isInTime);
        Assert.False(Window(now.AddHours(1), now.AddHours(2)).isInTime);
        Assert.False(Window(now.AddHours(-2), now.AddHours(-1)).isInTime);
        Assert.False(new Geofence.AddRequest(J("""{"geofence":{"guid":"g"}}""")).isInTime);
    }

    /// <summary>
    /// The payload segment is the base64url form of a JSON object holding only a sub claim: padding
    /// is trimmed and + and / become - and _. The first and last segments are fixed.
    /// </summary>
    static string Jwt(string user) => "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes($$"""{"sub":"{{user}}"}""")).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".sig";

    [Fact]
    public async Task L20_Sender_info_lists_the_users_apps()
    {
        // Binding to port 0 lets the system pick a free port, which is then released so the server
        // can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The server reads its senders from senders.json beside the test binaries and is disposed
        // when the test ends.
        using var server = NotificationsApi.SenderInfoServer.Start(port, Path.Combine(AppContext.BaseDirectory, "senders.json"));
        // SenderInfoAddress is static, so it is saved here and restored in finally to keep other
        // tests on their own address.
        var address = Client.SenderInfoAddress;
        Client.SenderInfoAddress = $"http://127.0.0.1:{port}/notifications/SenderInfo";
        try
        {
            // Each user maps to a different app list: bob has two apps, alice has one, and an
            // unlisted user has none.
            var bob = await Client.GetSenderInfo(Jwt("bob"));
            Assert.Equal(new[] { ("Velnovia", "velnovia-prod"), ("Velnovia Staff", "velnovia-staff") }, bob.AppList.Select(a => (a.AppName, a.Firebase_ProjectId)));
            Assert.Equal("velnovia-prod", (await Client.GetSenderInfo(Jwt("alice"))).AppList.Single().Firebase_ProjectId);
            Assert.Empty((await Client.GetSenderInfo(Jwt("mallory"))).AppList);
            // A malformed token makes GetSenderInfo throw HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => Client.GetSenderInfo("not-a-jwt"));
        }
        finally
        {
            Client.SenderInfoAddress = address;
        }
    }
}
