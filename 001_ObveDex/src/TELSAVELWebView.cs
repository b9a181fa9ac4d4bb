using Android.Bluetooth;
using Android.Bluetooth.LE;
using LanlaNex.AppShellCrossComm;
using Newtonsoft.Json.Linq;
using Plugin.NFC;
using static LanlaNex.AppWebCrossComm.Geofence;

namespace ObveDex
{
    /// <summary>
    /// The web view that shows the web app. Commands from the page arrive through InvokeAction;
    /// everything the app sends to the page goes through SubmitCrossCommCommand.
    /// </summary>
    public class TELSAVELWebView : WebView
    {
        /// <summary>
        /// The page's function that receives the app's messages.
        /// </summary>
        public const string PageReceiveFunction = "crossCommReceived";

        public string FcmToken { get; set; } = string.Empty;

        public bool CYVORAPageHasConnected { get; set; }

        private BleScan? _bleScan;

        /// <summary>
        /// Runs a command from the page and sends an inline answer back to it.
        /// </summary>
        public async void InvokeAction(string data)
        {
            var answer = await this.CrossCommCommandReceived(data);
            if (!string.IsNullOrEmpty(answer))
            {
                SubmitCrossCommCommand(answer);
            }
        }

        /// <summary>
        /// Hands a JSON message to the page, on the main thread.
        /// </summary>
        public void SubmitCrossCommCommand(string json)
        {
            MainThread.BeginInvokeOnMainThread(() =>
                (Handler?.PlatformView as Android.Webkit.WebView)?.EvaluateJavascript($"{PageReceiveFunction}({json});", null));
        }

        public void NavigateBack()
        {
            var webView = Handler?.PlatformView as Android.Webkit.WebView;
            if (webView?.CanGoBack() == true)
            {
                webView.GoBack();
            }
        }

        public void RefreshToken(string token)
        {
            FcmToken = token;
            SubmitCrossCommCommand(new Communication.Firebase.FCMToken.Response(token).ToJson());
        }

        public void SubmitGoogleFirebaseSignIn(string idToken)
        {
            SubmitCrossCommCommand(new JObject { ["type"] = Communication.GoogleSignIn.SignIn.type, ["idToken"] = idToken }.ToString(Newtonsoft.Json.Formatting.None));
        }

        public void SubmitAppleFirebaseSignIn(string idToken)
        {
            SubmitCrossCommCommand(new JObject { ["type"] = Communication.AppleSignIn.SignIn.type, ["idToken"] = idToken }.ToString(Newtonsoft.Json.Formatting.None));
        }

        public void ReceievedNFC(ITagInfo tagInfo)
        {
            SubmitCrossCommCommand(new Communication.NFC.NFCDATA(tagInfo).ToJson());
        }

        public void RecievedGeoLocationPop(TriggerResponse resp)
        {
            SubmitCrossCommCommand(resp.ToJson());
        }

        /// <summary>
        /// Answers the start (worked, isDisabled), then reports each device in range until the
        /// duration has passed or BLE_STOP arrives.
        /// </summary>
        public void BLE_StartScan(BLE.Start start)
        {
            var adapter = BluetoothAdapter.DefaultAdapter;
            SubmitCrossCommCommand(new BLE.StartResp(adapter.IsEnabled, !adapter.IsEnabled).ToJson());
            if (!adapter.IsEnabled)
            {
                return;
            }

            BLE_StopScan();
            var scan = new BleScan(this, start.macAddressFilter);
            _bleScan = scan;
            adapter.BluetoothLeScanner.StartScan(scan);
            Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(start.DurationMS), () =>
            {
                if (_bleScan == scan)
                {
                    BLE_StopScan();
                }
            });
        }

        public void BLE_StopScan()
        {
            if (_bleScan == null)
            {
                return;
            }

            BluetoothAdapter.DefaultAdapter.BluetoothLeScanner.StopScan(_bleScan);
            _bleScan = null;
            SubmitCrossCommCommand(new BLE.Ended().ToJson());
        }

        /// <summary>
        /// The device's current fix, or null when there is none or location is not permitted.
        /// </summary>
        public async Task<Location?> GetLocationAsync()
        {
            try
            {
                return await Geolocation.Default.GetLocationAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Passes each scanned device to the page, as a Guid made from its MAC address and the
        /// advertisement's records.
        /// </summary>
        private class BleScan : ScanCallback
        {
            private readonly TELSAVELWebView _view;
            private readonly List<string>? _addressFilter;

            public BleScan(TELSAVELWebView view, List<string>? addressFilter)
            {
                _view = view;
                _addressFilter = addressFilter;
            }

            public override void OnScanResult(ScanCallbackType callbackType, ScanResult? result)
            {
                if (result == null || (_addressFilter != null && !_addressFilter.Contains(result.Device.Address, StringComparer.OrdinalIgnoreCase)))
                {
                    return;
                }

                var id = new Guid("00000000-0000-0000-0000-" + result.Device.Address.Replace(":", string.Empty));
                var records = new List<BLE.BLE_Device.BLE_AdvertisementRecord>();
                var bytes = result.ScanRecord.GetBytes();
                // Advertising data is a run of [length][type][data]; a zero length ends it.
                for (int i = 0; i + 1 < bytes.Length && bytes[i] > 0; i += bytes[i] + 1)
                {
                    records.Add(new BLE.BLE_Device.BLE_AdvertisementRecord(bytes[i + 1], bytes.Skip(i + 2).Take(bytes[i] - 1).ToArray()));
                }

                _view.SubmitCrossCommCommand(new BLE.BLE_Device(id, result.Device.Name ?? string.Empty, result.Rssi, 0, records).ToJson());
            }
        }
    }
}
