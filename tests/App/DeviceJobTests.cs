/*
 * Drives the app end to end through its bridge. Each test feeds host lines (such as "nfc",
 * "grant", "ble", "signin") and page JSON messages through Run, then checks the device log and the
 * JSON the page got back. All tests share the one device that AppHost starts. A test that changes
 * device state (NFC on or off, vibration support, the Bluetooth adapter, sign-in tokens, the GPS
 * fix) puts that state back before it ends. Host lines themselves are not logged, so each expected
 * log holds only what the app did.
 */
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Newtonsoft.Json.Linq;
using ObveDex;
using Plugin.NFC;
using static Tests.App.AppHost;

namespace Tests.App;

public class DeviceJobTests
{
    /// <summary>
    /// Android permission names, used with the host's "grant" and "deny" lines.
    /// </summary>
    const string Notifications = "android.permission.POST_NOTIFICATIONS";
    const string Coarse = "android.permission.ACCESS_COARSE_LOCATION";
    const string Fine = "android.permission.ACCESS_FINE_LOCATION";

    /// <summary>
    /// Asserts that exactly one page message arrived and returns it, so each use also proves that
    /// nothing else answered.
    /// </summary>
    static JObject Only(List<string> log) => Assert.Single(PageMessages(log));

    [Fact]
    public void A5_NFC_listens_reads_tags_and_reports_when_off()
    {
        // Set first because the device is shared and an earlier run could have left NFC off.
        CrossNFC.Device.IsEnabled = true;
        // The second tag arrives after NFC_STOP and must not reach the page. NFC_START answers,
        // and NFC_DATA carries the first tag's serial and its one text record.
        var log = Run("""{"type":"NFC_START"}""", "nfc 04:A2:11 hello tag", """{"type":"NFC_STOP"}""", "nfc 04:A2:11 after stop");
        var messages = PageMessages(log);
        Assert.Equal(("NFC_START_RESP", true, false), (messages[0]["type"]!.ToString(), (bool)messages[0]["worked"]!, (bool)messages[0]["isDisabled"]!));
        Assert.Equal(("NFC_DATA", "04:A2:11", "hello tag"), (messages[1]["type"]!.ToString(), messages[1]["NFC"]!["serialNumber"]!.ToString(), messages[1]["NFC"]!["records"]![0]!["message"]!.ToString()));
        // Only two messages arrive, because NFC_STOP sends no answer and the tag after it is not
        // read.
        Assert.Equal(2, messages.Count);
        // Only the reader's own log lines start with "nfc ", since the host's "nfc ..." lines are
        // not logged.
        Assert.Equal(new[] { "nfc listening", "nfc stopped" }, log.Where(l => l.StartsWith("nfc ")));

        // With NFC off, NFC_START still answers, the tag is not read and the stop sends nothing.
        // The closing "nfc on" switches NFC back on for later tests.
        var off = Run("nfc off", """{"type":"NFC_START"}""", "nfc 04:A2:11 unread", """{"type":"NFC_STOP"}""", "nfc on");
        Assert.Equal((false, true), ((bool)Only(off)["worked"]!, (bool)Only(off)["isDisabled"]!));
    }

    [Fact]
    public void A6_A7_Vibration_and_haptics()
    {
        // Vibration answers nothing to the page, so the whole log is just the device's two lines.
        Assert.Equal(new[] { "vibrate 500 ms", "vibrate cancel" }, Run("""{"type":"VIBRATION_START"}""", """{"type":"VIBRATION_STOP"}"""));
        // Only JSON true gives a long press. The string "very" falls back to a click, the same as
        // a missing flag.
        Assert.Equal(new[] { "haptic LongPress", "haptic Click", "haptic Click" },
            Run("""{"type":"HAPTIC_START","isLong":true}""", """{"type":"HAPTIC_START"}""", """{"type":"HAPTIC_START","isLong":"very"}"""));
    }

    [Fact]
    public void Handler_failure_answers_with_an_error()
    {
        // When vibration is unsupported, the handler's failure reaches the page as type "error"
        // with errorCode 0.
        Vibration.Device.IsSupported = false;
        try
        {
            var error = Only(Run("""{"type":"VIBRATION_START"}"""));
            Assert.Equal(("error", 0), (error["type"]!.ToString(), (int)error["errorCode"]!));
        }
        finally
        {
            // Restored in finally, so a failed assertion does not leave vibration unsupported for
            // later tests on the shared device.
            Vibration.Device.IsSupported = true;
        }
    }

    [Fact]
    public void A8_Calendar_event_opens_the_insert_screen()
    {
        // Seconds become milliseconds: beginTime is 1718000000 × 1000, and endTime adds the 9000 s
        // duration to give 1718009000000.
        var log = Run("""{"type":"CALENDAR_ADD","title":"Dune","desc":"IMAX","location":"Main St","startDate":1718000000,"durationInSeconds":9000,"timeZone":"America/New_York"}""");
        Assert.Equal("intent android.intent.action.INSERT content://com.android.calendar/events title=Dune description=IMAX eventLocation=Main St beginTime=1718000000000 endTime=1718009000000 eventTimezone=America/New_York", log[0]);
        // The intent is the first log line, and Only then checks that a single answer follows it.
        Assert.True((bool)Only(log)["worked"]!);

        // A start date this large is refused: the page gets worked=false and no intent is
        // launched.
        var failed = Run("""{"type":"CALENDAR_ADD","title":"Never","startDate":99999999999999}""");
        Assert.Equal(("CALENDAR_RESP", false), (Only(failed)["type"]!.ToString(), (bool)Only(failed)["worked"]!));
        Assert.DoesNotContain(failed, l => l.StartsWith("intent"));
    }

    [Fact]
    public void A9_BLE_scan_reports_devices_until_its_duration_or_stop()
    {
        // Device is read once here, which clears the log, so every line below writes to the same
        // log.
        var device = AppHost.Device;
        // A device that is already in range when the scan starts is still reported.
        device.Handle("ble AA:BB:CC:DD:EE:01 Lobby -60");
        // The filter lists two addresses in lowercase and still matches the uppercase devices. The
        // third device is outside the filter and is not reported.
        device.Handle("""{"type":"BLE_START","durationMS":100,"scanType":1,"guidFilter":["aa:bb:cc:dd:ee:01","aa:bb:cc:dd:ee:02"]}""");
        device.Handle("ble AA:BB:CC:DD:EE:02 Bar -70");
        device.Handle("ble AA:BB:CC:DD:EE:03 Street -80");
        // Runs the delayed main-thread work, so the 100 ms scan duration ends and BLE_ENDED is
        // sent.
        device.OnMainThread(() => { }, waitForDelayed: true);
        var messages = PageMessages(DeviceLog.Lines);
        Assert.Equal(new[] { "BLE_START", "BLE_DEVICE", "BLE_DEVICE", "BLE_ENDED" }, messages.Select(m => m["type"]!.ToString()));
        // The id is the MAC address's twelve hex digits, lowercased, at the end of an otherwise
        // all-zero GUID.
        Assert.Equal(("00000000-0000-0000-0000-aabbccddee01", "Lobby", -60), (messages[1]["id"]!.ToString(), messages[1]["name"]!.ToString(), (int)messages[1]["Rssi"]!));
        // The first record's data is the device's name bytes in Base64.
        Assert.Equal(Convert.ToBase64String("Bar"u8.ToArray()), messages[2]["records"]![0]!["data"]!.ToString());

        // Without a filter, all three devices still in range are reported. The first BLE_STOP ends
        // the scan with BLE_ENDED, and the second answers nothing.
        var stopped = Run("""{"type":"BLE_START","durationMS":60000}""", """{"type":"BLE_STOP"}""", """{"type":"BLE_STOP"}""");
        Assert.Equal(new[] { "BLE_START", "BLE_DEVICE", "BLE_DEVICE", "BLE_DEVICE", "BLE_ENDED" }, PageMessages(stopped).Select(m => m["type"]!.ToString()));

        // With the adapter off, BLE_START answers worked=false and isDisabled=true. The adapter is
        // switched back on in finally.
        BluetoothAdapter.DefaultAdapter.IsEnabled = false;
        try
        {
            var off = Only(Run("""{"type":"BLE_START","durationMS":100}"""));
            Assert.Equal((false, true), ((bool)off["worked"]!, (bool)off["isDisabled"]!));
        }
        finally
        {
            BluetoothAdapter.DefaultAdapter.IsEnabled = true;
        }
    }

    [Fact]
    public void A10_A11_Sign_in_tokens_reach_the_page_and_cancelled_ones_do_not()
    {
        // A "signin" line with no token makes the next sign-in cancel, and a cancelled sign-in
        // sends nothing to the page.
        Assert.Empty(PageMessages(Run("signin google", """{"type":"GOOGLESIGNIN"}""", "signin apple", """{"type":"APPLESIGNIN"}""")));

        var messages = PageMessages(Run("signin google g-token", """{"type":"GOOGLESIGNIN"}""", "signin apple a-token", """{"type":"APPLESIGNIN"}"""));
        Assert.Equal(new[] { ("GOOGLESIGNIN", "g-token"), ("APPLESIGNIN", "a-token") }, messages.Select(m => (m["type"]!.ToString(), m["idToken"]!.ToString())));
        // Sets both providers back to cancel so these tokens do not leak into later runs.
        Run("signin google", "signin apple");
    }

    [Fact]
    public void A12_Share_sheet_gets_the_request_unless_all_blank()
    {
        // The second request has only blank or empty fields, so it opens no share sheet and the
        // log keeps a single line.
        Assert.Equal(new[] { "share title=Dune subject=Tonight text=See it uri=https://x.example" },
            Run("""{"type":"SHARE_INTENT","title":"Dune","subject":"Tonight","text":"See it","uri":"https://x.example"}""", """{"type":"SHARE_INTENT","title":" ","text":""}"""));
    }

    [Fact]
    public void A13_Firebase_tokens_come_from_Firebase_and_refresh()
    {
        // Both token requests answer with the same token, under the keys token and fcmToken.
        var first = PageMessages(Run("""{"type":"FIREBASE_GETTOKEN"}""", """{"type":"FIREBASE_GET_TOKEN"}"""));
        Assert.Equal(first[0]["token"]!.ToString(), first[1]["fcmToken"]!.ToString());
        Assert.Equal(FirebaseToken(), first[0]["token"]!.ToString());

        // Rotating the token on the host first sends the page an unrequested FIREBASE_GETTOKEN,
        // and then the request returns the new token.
        var refreshed = PageMessages(Run("fcm fresh-token", """{"type":"FIREBASE_GET_TOKEN"}"""));
        Assert.Equal(("FIREBASE_GETTOKEN", "fresh-token"), (refreshed[0]["type"]!.ToString(), refreshed[0]["token"]!.ToString()));
        Assert.Equal(("FIREBASE_GET_TOKEN_RESPONSE", "fresh-token"), (refreshed[1]["type"]!.ToString(), refreshed[1]["fcmToken"]!.ToString()));

        static string FirebaseToken() => Firebase.Messaging.FirebaseMessaging.Instance.GetToken().Result;
    }

    [Fact]
    public void A14_A15_Dial_and_web_links_skip_blank_and_malformed_requests()
    {
        // A whitespace phone number and a malformed link produce nothing. Only the two valid
        // requests are logged.
        Assert.Equal(new[] { "intent android.intent.action.DIAL tel:555-0100", "browser https://tickets.example/x?y=1" },
            Run("""{"type":"PHONE_DIAL_REQUEST","phoneNumber":"555-0100"}""", """{"type":"PHONE_DIAL_REQUEST","phoneNumber":"  "}""",
                """{"type":"WEB_LINK_REQUEST","link":"https://tickets.example/x?y=1"}""", """{"type":"WEB_LINK_REQUEST","link":"not a link"}"""));
    }

    [Fact]
    public void A16_Permission_check_reflects_the_devices_permissions()
    {
        // Values are MAUI PermissionStatus numbers: 3 is Granted, 1 is Denied, 0 is Unknown.
        // Camera is not set by any host line and reads 0, and locationWhenInUse reads 1 while
        // coarse location is denied.
        var check = Only(Run($"grant {Notifications}", $"deny {Coarse}", $"grant {Fine}", """{"type":"PERMISSION_CHECK_REQUEST"}"""));
        Assert.Equal((3, 1, 3, 1, 0), ((int)check["messaging"]!, (int)check["coarseLocation"]!, (int)check["fineLocation"]!, (int)check["locationWhenInUse"]!, (int)check["camera"]!));
        // With both foreground permissions granted but background location denied,
        // locationWhenInUse still reports 1.
        var foregroundOnly = Only(Run($"grant {Coarse}", $"grant {Fine}", "deny android.permission.ACCESS_BACKGROUND_LOCATION", """{"type":"PERMISSION_CHECK_REQUEST"}"""));
        Assert.Equal(1, (int)foregroundOnly["locationWhenInUse"]!);

        // The converter maps Android's two results across one to one and turns null into null.
        Assert.Equal(PermissionStatus.Granted, CrossComm.AndroidPermissionConv(Android.Content.PM.Permission.Granted));
        Assert.Equal(PermissionStatus.Denied, CrossComm.AndroidPermissionConv(Android.Content.PM.Permission.Denied));
        Assert.Null(CrossComm.AndroidPermissionConv(null));
    }

    [Fact]
    public void A17_A18_A21_Rating_analytics_and_page_connected()
    {
        // Analytics logs the event under its dataType with data as the parameter.
        // RTNPAGE_CONNECTED writes no log line.
        Assert.Equal(new[] { "review flow requested", "review flow launched", "analytics purchase data=seat-H12" },
            Run("""{"type":"APP_RATING"}""", """{"type":"FIREBASEEVENTLOG_REQUEST","data":"seat-H12","dataType":"purchase"}""", """{"type":"RTNPAGE_CONNECTED"}"""));
        // The page-connected flag is checked on the web view itself.
        Assert.True(CrossPlatformWebview.Instance.TELSAVELView!.CYVORAPageHasConnected);
    }

    [Fact]
    public void A19_Notification_permission_is_requested_only_when_missing()
    {
        Assert.Equal(new[] { $"request permission {Notifications}" }, Run($"deny {Notifications}", """{"type":"PROMPTNOTIFICATION"}"""));
        Assert.Empty(Run($"grant {Notifications}", """{"type":"PROMPTNOTIFICATION"}"""));
    }

    [Fact]
    public void A20_Quit_finishes_the_app()
    {
        // The activity is left finishing, and the next read of AppHost.Device relaunches it.
        Assert.Equal(new[] { "activity finished" }, Run("""{"type":"QUIT"}"""));
    }

    [Fact]
    public void A22_GPS_reports_permission_and_fix()
    {
        // Clears any fix left by an earlier test, so the first two requests see none.
        Geolocation.Fix = null;
        var none = Only(Run($"deny {Coarse}", """{"type":"GPS_GET"}"""));
        Assert.Equal((false, JTokenType.Null), ((bool)none["isEnabled"]!, none["GPS"]!.Type));
        // With permission granted but no fix yet, GPS is still null.
        Assert.Equal(JTokenType.Null, Only(Run($"grant {Coarse}", $"grant {Fine}", """{"type":"GPS_GET"}"""))["GPS"]!.Type);

        // The host's "location lat lon" line sets the fix that GPS_GET then reports under coords.
        var fix = Only(Run("location 40.5 -75.25", """{"type":"GPS_GET"}"""));
        Assert.Equal((true, 40.5, -75.25), ((bool)fix["isEnabled"]!, (double)fix["GPS"]!["coords"]!["latitude"]!, (double)fix["GPS"]!["coords"]!["longitude"]!));
    }

    [Fact]
    public void A23_App_crash_reaches_the_host()
    {
        // The exception is not turned into a page answer; it propagates out of Run.
        Assert.Throws<DivideByZeroException>(() => Run("""{"type":"APP_CRASH"}"""));
    }

    [Fact]
    public void A24_Location_always_is_requested_and_answered()
    {
        // With background location denied, the app first logs a request for it and then answers
        // with the current status, 1 (Denied).
        var log = Run($"grant {Coarse}", $"grant {Fine}", "deny android.permission.ACCESS_BACKGROUND_LOCATION", """{"type":"ACCESS_LOCATION_ALWAYS"}""");
        Assert.Equal("request permission android.permission.ACCESS_BACKGROUND_LOCATION", log[0]);
        Assert.Equal(("ACCESS_LOCATION_ALWAYS_RESPONSE", 1), (Only(log)["type"]!.ToString(), (int)Only(log)["permission"]!));

        var granted = Run("grant android.permission.ACCESS_BACKGROUND_LOCATION", """{"type":"ACCESS_LOCATION_ALWAYS"}""");
        // Once background location is granted, the same request answers 3 (Granted).
        Assert.Equal(3, (int)Only(granted)["permission"]!);
    }

    [Fact]
    public void A26_A27_Push_messages_and_app_links_reach_the_page()
    {
        // The push line's first word becomes the title and the rest becomes the message, sent to
        // the page as MESSAGE_POP.
        Assert.Equal(("MESSAGE_POP", "Hello", "Your order is ready"), ValueOf(Only(Run("push Hello Your order is ready"))));

        var log = Run("link https://app.tickets.example/open?promo=7&seat=H12");
        Assert.Equal(new Uri("https://app.tickets.example/open?promo=7&seat=H12"), CrossPlatformWebview.Instance.loadedUri);
        // The loaded address is the app's start address with the link's query pairs appended after
        // dynamic. The link's own path is not used.
        Assert.Matches(@"^load https://app\.tickets\.example/\?id=velnovia&.*&dynamic=\d+&promo=7&seat=H12$", log[0]);

        static (string, string, string) ValueOf(JObject m) => (m["type"]!.ToString(), m["title"]!.ToString(), m["message"]!.ToString());
    }
}
