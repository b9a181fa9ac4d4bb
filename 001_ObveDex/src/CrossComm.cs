/*
 * Takes JSON command strings posted by the page in a TELSAVELWebView, reads their "type" field and
 * routes each one to a device action such as NFC, BLE, vibration, haptics, calendar, sign-in,
 * sharing, dialing, links, permissions, geofences, location or Firebase tokens. Some handlers hand
 * a JSON string straight back as the command's result. Others return nothing and later push their
 * answer to the page through webView.SubmitCrossCommCommand, often after an await or a switch to
 * the main thread. Many handlers reach Android code through the static MainActivity property, and
 * FirebaseManager stores the messaging token in CrossPlatformWebview.Instance.FcmToken.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Newtonsoft.Json.Linq;
using Plugin.NFC;

namespace ObveDex
{
    public static partial class CrossComm
    {
        /// <summary>
        /// Shared by all handlers below. NotificationPromptPermission and PermissionCheck use ?. on
        /// it, so when it is null they skip those calls.
        /// </summary>
        public static MainActivity MainActivity { get; set; }

        /// <summary>
        /// Returns the command's JSON reply, or "" when the reply is sent later or there is none.
        /// </summary>
        public static async Task<string> CrossCommCommandReceived(this TELSAVELWebView webView, string data)
        {
            string type = string.Empty;
            JObject postData = new JObject();
            try
            {
                // Malformed JSON or a missing "type" throws here, and the empty catch swallows it.
                // type then stays "", falls through to default, and the method returns "". The
                // type is upper-cased, so "nfc_start" matches "NFC_START".
                postData = JObject.Parse(data);
                var typeNode = postData.SelectToken("type");
                if (typeNode == null)
                {
                    throw new Exception("Missing Type Node");
                }
                type = typeNode.ToString().ToUpper();
            }
            catch { }

            // This check sits outside the try below on purpose, so the division's
            // DivideByZeroException leaves this method instead of being turned into an error
            // response.
            if (type == "APP_CRASH")
            {
                // Dividing by a local variable rather than the literal 0 is needed because C#
                // rejects constant division by zero at compile time.
                int zero = 0;
                _ = 1 / zero;
                return "";
            }

            try
            {
                switch (type)
                {
                    // Handlers declared async void run without being awaited. For them the
                    // dispatcher returns "" at once, and an exception thrown after their first
                    // await does not reach the catch below.
                    case "NFC_START":
                        CrossComm.NFC_Start(webView);
                        break;
                    case "NFC_STOP":
                        CrossComm.NFC_Stop();
                        break;
                    case "VIBRATION_START":
                        CrossComm.StartVibration();
                        break;
                    case "VIBRATION_STOP":
                        CrossComm.StopVibration();
                        break;
                    case "HAPTIC_START":
                        CrossComm.HapticStart(postData);
                        break;
                    case "CALENDAR_ADD":
                        CrossComm.CalendarAddEvent(postData, webView);
                        break;
                    case "BLE_START":
                        CrossComm.BLE_StartScan(postData, webView);
                        break;
                    case "BLE_STOP":
                        CrossComm.BLE_StopScan(webView);
                        break;
                    case "GOOGLESIGNIN":
                        CrossComm.SignIn_Google();
                        break;
                    case "APPLESIGNIN":
                        CrossComm.SignIn_Apple();
                        break;
                    case "SHARE_INTENT":
                        CrossComm.ShareData(postData);
                        break;
                    case "FIREBASE_GET_TOKEN":
                        // This command and FIREBASE_GETTOKEN both reply synchronously with the
                        // token already stored on the web view. They differ only in the response
                        // type they serialize.
                        return new LanlaNex.AppWebCrossComm.FirebaseToken.GetTokenResponse(webView.FcmToken).ToJson();
                    case "PHONE_DIAL_REQUEST":
                        CrossComm.DialPhone(postData);
                        break;
                    case "WEB_LINK_REQUEST":
                        CrossComm.OpenWebLink(postData);
                        break;
                    case "PERMISSION_CHECK_REQUEST":
                        CrossComm.PermissionCheck(webView, postData);
                        break;
                    case "APP_RATING":
                        CrossComm.AppRating(postData);
                        break;
                    case "FIREBASEEVENTLOG_REQUEST":
                        CrossComm.LogEvent(postData);
                        break;
                    case "PROMPTNOTIFICATION":
                        CrossComm.NotificationPromptPermission();
                        break;
                    case "QUIT":
                        Microsoft.Maui.Controls.Application.Current?.Quit();
                        break;
                    case "ACCESS_LOCATION_ALWAYS":
                        CrossComm.GetLocationAlwaysPermission(webView);
                        break;
                    case "GEOFENCE_ADD":
                        CrossComm.AddGeoFencingLocations(postData);
                        break;
                    case "RTNPAGE_CONNECTED":
                        CrossComm.CYVORAPageConnected(webView);
                        break;
                    case "FIREBASE_GETTOKEN":
                        return CrossComm.FirebaseTokenSend(webView);
                    case "GPS_GET":
                        return await CrossComm.GetLocation(webView);
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any synchronous handler failure becomes an ErrorResponse with code 0 and the
                // exception message.
                return CrossComm.CreateErrorResponse(ex.Message, 0);
            }
            return "";
        }

        public static void AppRating(JObject postData)
        {
            MainActivity.AndroidServices.Instance.RateApp();
        }

        public static async void AddBeaconRanging(JObject postData)
        {
            new LanlaNex.AppWebCrossComm.BeaconRanging.Request(postData);
        }

        /// <summary>
        /// Stores the fence and registers it with the platform's geofencing.
        /// </summary>
        public static void AddGeoFencingLocations(JObject postData)
        {
            // The fence is stored first and then registered, so the same parsed request object
            // feeds both steps.
            var request = new LanlaNex.AppWebCrossComm.Geofence.AddRequest(postData);
            GeoFencing.GeofenceStorageManager.Instance.AddGeofence(request);
            GeoFencing.GeofenceBroadcastReceiver.Register(request);
        }

        public static void SignIn_Google()
        {
            MainActivity.AndroidServices.Instance.GoogleSignIn();
        }

        public static async void ShareData(JObject obj)
        {
            try
            {
                // The reply is only attempted when the parsed request reports hasData. Any
                // failure, including the user dismissing the share sheet with an error, is
                // swallowed and nothing is sent back.
                var shareIntent = new LanlaNex.AppWebCrossComm.ShareIntent(obj);
                if (shareIntent != null && shareIntent.hasData)
                {
                    IShare share = Share.Default;
                    var request = new ShareTextRequest();
                    request.Title = shareIntent.Title;
                    request.Subject = shareIntent.Subject;
                    request.Text = shareIntent.Text;
                    request.Uri = shareIntent.Uri;
                    await share.RequestAsync(request);
                }
            }
            catch { }
        }

        public static void SignIn_Apple()
        {
            SignInServices.Instance.SignInWithApple();
        }

        public static void NFC_Start(TELSAVELWebView webView)
        {
            // Listening only starts on supported hardware, even when NFC is switched off. The
            // reply below is sent in every case.
            if (CrossNFC.IsSupported)
            {
                CrossNFC.Current.StartListening();
            }
            // The two flags are always opposites. For example, supported but disabled gives
            // (false, true), and supported and enabled gives (true, false).
            webView.SubmitCrossCommCommand(new LanlaNex.AppWebCrossComm.NFC.StartResp(
                CrossNFC.Current.IsEnabled && CrossNFC.IsSupported,
                !CrossNFC.Current.IsEnabled || !CrossNFC.IsSupported).ToJson());
        }

        public static void NFC_Stop()
        {
            if (CrossNFC.IsSupported)
            {
                CrossNFC.Current.StopListening();
            }
        }

        public static void BLE_StartScan(JObject postData, TELSAVELWebView webView)
        {
            var start = new LanlaNex.AppShellCrossComm.BLE.Start(postData);
            webView.BLE_StartScan(start);
        }

        public static void BLE_StopScan(TELSAVELWebView webView)
        {
            webView.BLE_StopScan();
        }

        public static void NotificationPromptPermission()
        {
            MainActivity?.ensureNotificationIsPrompted();
        }

        /// <summary>
        /// Sends a reply only on failure, as (false, false, "unknown"). A successful add sends
        /// nothing from here.
        /// </summary>
        public static async void CalendarAddEvent(JObject postData, TELSAVELWebView webView)
        {
            bool added = false;
            try
            {
                var calendarEvent = new LanlaNex.AppShellCrossComm.Calendar.Event(postData);
                MainActivity.AddCalendarEvent(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity, calendarEvent);
            }
            catch
            {
                webView.SubmitCrossCommCommand(new LanlaNex.AppShellCrossComm.Calendar.Response(false, added, "unknown").ToJson());
            }
        }

        public static void HapticStart(JObject postData)
        {
            bool isLong = false;
            try
            {
                // A missing "isLong" leaves a short Click. A value that cannot be cast to bool
                // throws, is caught, and also leaves Click.
                var isLongToken = postData.SelectToken("isLong");
                if (isLongToken != null)
                {
                    isLong = (bool)isLongToken;
                }
            }
            catch { }

            var hapticFeedbackType = isLong ?
            Microsoft.Maui.Devices.HapticFeedbackType.LongPress :
            Microsoft.Maui.Devices.HapticFeedbackType.Click;

            Microsoft.Maui.Devices.HapticFeedback.Default.Perform(hapticFeedbackType);
        }

        public static void StartVibration()
        {
            // The length is fixed at half a second, and StopVibration can cancel it early.
            TimeSpan duration = TimeSpan.FromSeconds(0.5);
            Microsoft.Maui.Devices.Vibration.Default.Vibrate(duration);
        }

        public static void StopVibration()
        {
            Microsoft.Maui.Devices.Vibration.Default.Cancel();
        }

        public static async Task<string> GetLocation(TELSAVELWebView webView)
        {
            // The permission status only fills the isEnabled flag in the reply. The location fetch
            // runs whatever the status is.
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            bool isEnabled = (status == PermissionStatus.Granted);
            return new Communication.GPS(await webView.GetLocationAsync(), isEnabled).ToJson();
        }

        public static async void PermissionCheck(TELSAVELWebView view, JObject postData)
        {
            var request = new LanlaNex.AppWebCrossComm.PermissionCheck.Request(postData);

            // All checks run on the main thread. The built response is returned out of the lambda
            // and sent to the page afterwards.
            var submit = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                PermissionStatus? LMotion = null;
                PermissionStatus? notification = null;
                PermissionStatus? CLocation = null;
                PermissionStatus? FLocation = null;
                PermissionStatus? bkLocation = null;
                PermissionStatus? permissionBLE = null;

                // Each check has its own try, so one failure is logged and leaves only that field
                // null while the others are still reported.
                try
                {
                    var notifyPermission_android = MainActivity?.CheckPostNotificationPermission();
                    notification = AndroidPermissionConv(notifyPermission_android);
                }
                catch (Exception ex) { Console.WriteLine("PermissionCheck ex=" + ex.Message); }
                try
                {
                    var coarseLocation_android = MainActivity?.CheckCoarseLocation();
                    CLocation = AndroidPermissionConv(coarseLocation_android);
                }
                catch (Exception ex) { Console.WriteLine("PermissionCheck ex=" + ex.Message); }
                try
                {
                    var fineLocation_android = MainActivity?.CheckFineLocation();
                    FLocation = AndroidPermissionConv(fineLocation_android);
                }
                catch (Exception ex) { Console.WriteLine("PermissionCheck ex=" + ex.Message); }

                try
                {
                    // bkLocation is the background (LocationAlways) status.
                    bkLocation = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
                }
                catch (Exception ex) { Console.WriteLine("PermissionCheck ex=" + ex.Message); }

                try
                {
                    permissionBLE = await Permissions.CheckStatusAsync<Communication.BLEPermissions>();
                }
                catch (Exception ex) { Console.WriteLine("PermissionCheck ex=" + ex.Message); }

                // LMotion and the second argument are passed as null. The statuses are cast to
                // nullable int, so an unchecked or unmapped permission reaches the page as null
                // rather than a number.
                var resp = new LanlaNex.AppWebCrossComm.PermissionCheck.Response(
                        (int?)LMotion, null, (int?)bkLocation, (int?)notification, (int?)CLocation, (int?)FLocation, (int?)permissionBLE
                    );
                return resp;
            });
            view.SubmitCrossCommCommand(submit.ToJson());
        }

        /// <summary>
        /// Maps Android's Granted and Denied to the MAUI statuses. A null input or any other value
        /// gives null.
        /// </summary>
        public static PermissionStatus? AndroidPermissionConv(Android.Content.PM.Permission? ap )
        {
            switch (ap)
            {
                case Android.Content.PM.Permission.Granted: return PermissionStatus.Granted;
                case Android.Content.PM.Permission.Denied:
                    return PermissionStatus.Denied;
            }
            return null;
        }

        public static async void GetLocationAlwaysPermission(TELSAVELWebView webview)
        {
            var status = await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(async () =>
            {
                var perm = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
                // The system prompt is only shown when the current status is neither Granted nor
                // Limited. Otherwise that status is reported unchanged.
                if (perm != PermissionStatus.Granted && perm != PermissionStatus.Limited)
                    perm = await Permissions.RequestAsync<Permissions.LocationAlways>();
                return perm;
            });

            // The status is sent as its integer enum value, and this happens after the prompt has
            // been answered.
            webview.SubmitCrossCommCommand(new LanlaNex.AppWebCrossComm.AccessLocationAlwaysPermission.Response((int)status).ToJson());
        }

        public static async void OpenWebLink(JObject postData)
        {
            LanlaNex.AppWebCrossComm.WebLink.Request request = new LanlaNex.AppWebCrossComm.WebLink.Request(postData);
            try
            {
                // A link that does not parse as an absolute URI throws UriFormatException here. It
                // is swallowed, so the page gets no reply.
                Uri uri = new Uri(request.link);
                await Browser.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch { }
        }

        public static void DialPhone(JObject postData)
        {
            LanlaNex.AppWebCrossComm.PhoneDialer.Request request = new LanlaNex.AppWebCrossComm.PhoneDialer.Request(postData);
            // Null, empty or whitespace-only numbers are ignored without any reply.
            if (string.IsNullOrWhiteSpace(request.phoneNumber) != true)
            {
                MainActivity.DialPhone(request);
            }
        }

        /// <summary>
        /// Copies the object's top-level properties into a dictionary, keeping each JToken value as
        /// it is. Properties whose value is itself an object are skipped, while arrays and scalars
        /// are kept. For example, {"a":1,"b":{"c":2}} gives only a→1.
        /// </summary>
        public static Dictionary<string, object> DictFromJtoken(JObject token)
        {
            var dict = new Dictionary<string, object>();
            foreach (var prop in token.Properties())
            {
                if (prop.Value.Type != JTokenType.Object) {
                    dict.Add(prop.Name, prop.Value);
                }
            }
            return dict;
        }

        public static string FirebaseTokenSend(TELSAVELWebView webView)
        {
            // Reads whatever token the web view currently holds and does not fetch a new one.
            var resp = new Communication.Firebase.FCMToken.Response(webView.FcmToken);
            return resp.ToJson();
        }

        public static void CYVORAPageConnected(TELSAVELWebView webView)
        {
            // Only sets the flag; nothing is returned to the page.
            webView.CYVORAPageHasConnected = true;
        }

        public static string CreateErrorResponse(string errorMessage, int errorCode)
        {
            Communication.ErrorResponse ret = new Communication.ErrorResponse(errorCode, errorMessage);
            return ret.ToJson();
        }
    }

    /// <summary>
    /// Fills the FcmToken that the token commands above later report.
    /// </summary>
    internal class FirebaseManager
    {
        /// <summary>
        /// Fetches this install's messaging token from Firebase and hands it to the web view.
        /// </summary>
        public async void GetToken()
        {
            try
            {
                // If the fetch throws, the catch logs it and the previously stored token stays in
                // place.
                CrossPlatformWebview.Instance.FcmToken = await Firebase.Messaging.FirebaseMessaging.Instance.GetToken();
            }
            catch (Exception ex)
            {
                Console.WriteLine("GetToken ex=" + ex.Message);
            }
        }
    }
}
