// The host runner's device: it starts the app as Android does (MainApplication, then MainActivity)
// on a main-thread looper, plays the web page (page lines call the JavaScript interface that the
// app registered) and the device (host lines set the stand-ins' state), and reports the screen.
using System.Globalization;
using Android.Bluetooth;
using Android.Content;
using Android.Gms.Location;
using Android.OS;
using Firebase.Messaging;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using ObveDex;
using Plugin.NFC;

namespace AndroidHost;

public class AndroidDevice
{
    static readonly Looper MainLooper = Looper.MainLooper;

    string _screen = "";

    public MainActivity Activity { get; private set; } = null!;

    /// <summary>The page's views that are visible now, e.g. "NoConnectionView".</summary>
    public string Screen => string.Join(" ", Page.Children.OfType<View>().Where(v => v.IsVisible).Select(v => v.StyleId));

    StackLayout Page => (StackLayout)((ContentPage)((Window)Activity.Window!).Page!).Content;

    Android.Webkit.WebView WebView => (Android.Webkit.WebView)Page.Children.OfType<TELSAVELWebView>().Single().Handler!.PlatformView!;

    public void Start()
    {
        DispatcherProvider.SetCurrent(new LooperDispatcher(MainLooper));
        MainLooper.Idle += ReportScreen;
        FirebaseMessaging.Instance.ServiceType = typeof(FirebaseService);
        OnMainThread(() =>
        {
            new MainApplication().OnCreate();
            Launch();
        });
    }

    /// <summary>The launcher starts the app's activity, again after the app has quit.</summary>
    public void Launch()
    {
        Activity = new MainActivity();
        Activity.Create();
    }

    /// <summary>Runs one line of input, the page calling the bridge or the host, until the main thread is idle.</summary>
    public void Handle(string line) => OnMainThread(() => Act(line));

    /// <summary>Runs one line of input on the main thread.</summary>
    public void Act(string line)
    {
        line = line.Trim();
        if (line.StartsWith('{'))
        {
            WebView.CallJavascriptInterface("invokeAction", line);
            return;
        }

        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string Rest(int from) => string.Join(' ', words.Skip(from));
        switch (words[0])
        {
            case "back":
                Activity.OnBackPressed();
                break;
            case "network":
                Connectivity.Device.SetNetworkAccess(words[1] == "none" ? NetworkAccess.None : NetworkAccess.Internet);
                break;
            case "nfc" when words.Length == 2:
                CrossNFC.Device.IsEnabled = words[1] == "on";
                break;
            case "nfc":
                CrossNFC.Device.TagInRange(words[1], Rest(2));
                break;
            case "fcm":
                FirebaseMessaging.Instance.NewToken(words[1]);
                break;
            case "push":
                FirebaseMessaging.Instance.Deliver(words[1], Rest(2));
                break;
            case "geofence":
                GeofencingClient.Transition(words[1], words[2] == "enter" ? Geofence.GeofenceTransitionEnter : Geofence.GeofenceTransitionExit);
                break;
            case "ble":
                BluetoothAdapter.DefaultAdapter.BluetoothLeScanner.DeviceInRange(words[1], words[2], int.Parse(words[3]));
                break;
            case "location":
                Microsoft.Maui.Devices.Sensors.Geolocation.Fix = new(double.Parse(words[1], CultureInfo.InvariantCulture), double.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "grant":
            case "deny":
                Context.SetPermission(words[1], words[0] == "grant");
                break;
            case "signin" when words[1] == "google":
                Android.Gms.Auth.Api.SignIn.GoogleSignIn.NextIdToken = words.Length > 2 ? words[2] : null;
                break;
            case "signin":
                Microsoft.Maui.Authentication.WebAuthenticator.NextIdToken = words.Length > 2 ? words[2] : null;
                break;
            case "link":
                Activity.NewIntent(new Intent(Intent.ActionView, Android.Net.Uri.Parse(words[1])));
                break;
            default:
                Console.WriteLine($"unknown host line: {line}");
                break;
        }
    }

    /// <summary>Runs the work on the main looper until it is idle.</summary>
    public void OnMainThread(Action action, bool waitForDelayed = false)
    {
        MainLooper.Post(action);
        MainLooper.RunUntilIdle(waitForDelayed);
    }

    void ReportScreen()
    {
        if (Activity != null && !Activity.IsFinishing && Screen != _screen)
        {
            _screen = Screen;
            DeviceLog.Write($"screen: {_screen}");
        }
    }
}
