// Stand-in for the Android device services that the app calls: Bluetooth LE scanning
// (Android.Bluetooth), Play services geofencing (Android.Gms.Location) and notifications
// (AndroidX.Core.App). Called members only. Each keeps the state the host sets (devices in range,
// Bluetooth on/off, registered fences) and writes what the app asks of it to DeviceLog.
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Bluetooth
{
    using Android.Bluetooth.LE;

    public class BluetoothDevice
    {
        public BluetoothDevice(string address, string? name) => (Address, Name) = (address, name);
        public string Address { get; }
        public string? Name { get; }
    }

    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter { get; } = new();

        /// <summary>Host: Bluetooth switched on or off.</summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Returns the same scanner whether or not IsEnabled is set, and its scans keep running
        /// after Bluetooth goes off, whereas Android's BluetoothAdapter gives null for the scanner
        /// while Bluetooth is off.
        /// </summary>
        public BluetoothLeScanner BluetoothLeScanner { get; } = new();
    }
}

namespace Android.Bluetooth.LE
{
    public enum ScanCallbackType
    {
        AllMatches = 1
    }

    public class ScanRecord
    {
        readonly byte[] _bytes;
        public ScanRecord(byte[] bytes) => _bytes = bytes;
        public byte[] GetBytes() => _bytes;
    }

    public class ScanResult
    {
        public ScanResult(BluetoothDevice device, int rssi, ScanRecord record) => (Device, Rssi, ScanRecord) = (device, rssi, record);
        public BluetoothDevice Device { get; }
        public int Rssi { get; }
        public ScanRecord ScanRecord { get; }
    }

    public abstract class ScanCallback : Java.Lang.Object
    {
        public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult? result) { }
    }

    /// <summary>
    /// Reports every device in range to each running scan, at its start and whenever the host
    /// brings a device into range.
    /// </summary>
    public class BluetoothLeScanner
    {
        readonly Dictionary<string, ScanResult> _inRange = new();
        readonly List<ScanCallback> _scans = new();

        public void StartScan(ScanCallback callback)
        {
            DeviceLog.Write("ble scan started");
            _scans.Add(callback);
            // Results reach the callback synchronously, inside StartScan, whereas Android delivers
            // them after StartScan has returned.
            foreach (var result in _inRange.Values.ToList())
                callback.OnScanResult(ScanCallbackType.AllMatches, result);
        }

        public void StopScan(ScanCallback callback)
        {
            if (_scans.Remove(callback)) DeviceLog.Write("ble scan stopped");
        }

        /// <summary>Host: a device advertises its complete local name (AD type 0x09).</summary>
        public void DeviceInRange(string address, string name, int rssi)
        {
            var nameBytes = Encoding.UTF8.GetBytes(name);
            var record = new byte[] { (byte)(nameBytes.Length + 1), 0x09 }.Concat(nameBytes).ToArray();
            var result = new ScanResult(new BluetoothDevice(address, name), rssi, new ScanRecord(record));
            _inRange[address] = result;
            foreach (var scan in _scans.ToList())
                scan.OnScanResult(ScanCallbackType.AllMatches, result);
        }
    }
}

namespace Android.Gms.Location
{
    public interface IGeofence
    {
        string RequestId { get; }
    }

    public static class Geofence
    {
        public const int GeofenceTransitionEnter = 1;
        public const int GeofenceTransitionExit = 2;
        public const long NeverExpire = -1;
    }

    public class GeofenceBuilder
    {
        string _id = "";
        int _transitions;
        long _expiry = Geofence.NeverExpire;
        string _region = "";

        public GeofenceBuilder SetRequestId(string id) { _id = id; return this; }
        public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius) { _region = $"{latitude},{longitude} r{radius}"; return this; }
        public GeofenceBuilder SetExpirationDuration(long durationMillis) { _expiry = durationMillis; return this; }
        public GeofenceBuilder SetTransitionTypes(int transitionTypes) { _transitions = transitionTypes; return this; }

        public IGeofence Build() => new Fence(_id, _region, _transitions,
            _expiry == Geofence.NeverExpire ? DateTime.MaxValue : DateTime.Now.AddMilliseconds(_expiry));

        internal record Fence(string RequestId, string Region, int Transitions, DateTime Expires) : IGeofence;
    }

    public class GeofencingRequest
    {
        internal List<IGeofence> Geofences { get; } = new();

        public class Builder
        {
            readonly GeofencingRequest _request = new();
            public Builder AddGeofence(IGeofence geofence) { _request.Geofences.Add(geofence); return this; }
            public GeofencingRequest Build() => _request;
        }
    }

    public class GeofencingEvent
    {
        const string TransitionKey = "gms.location.transition";
        const string FencesKey = "gms.location.fences";

        /// <summary>
        /// Fixed values in this stub: an event never carries an error, while Play services can
        /// deliver a geofencing event with an error code set.
        /// </summary>
        public bool HasError => false;
        public int ErrorCode => 0;
        public int GeofenceTransition { get; private init; }
        public IList<IGeofence> TriggeringGeofences { get; private init; } = new List<IGeofence>();

        public static GeofencingEvent? FromIntent(Intent intent) =>
            intent.Extras.TryGetValue(TransitionKey, out var transition) && intent.Extras[FencesKey] is string[] ids
                ? new GeofencingEvent { GeofenceTransition = (int)transition!, TriggeringGeofences = ids.Select(id => (IGeofence)new GeofenceBuilder().SetRequestId(id).Build()).ToList() }
                : null;

        internal static Intent Fill(Intent intent, int transition, string id) =>
            intent.PutExtra(TransitionKey, transition).PutExtra(FencesKey, new[] { id });
    }

    /// <summary>
    /// Keeps the registered fences with the pending intent of each; a transition of a live fence
    /// whose transition types include it is broadcast to that intent.
    /// </summary>
    public class GeofencingClient
    {
        static readonly GeofencingClient Instance = new();
        readonly Dictionary<string, (GeofenceBuilder.Fence Fence, PendingIntent Intent)> _fences = new();

        /// <summary>
        /// Registers with no location permission check, whereas Play services fails the request
        /// unless ACCESS_FINE_LOCATION is granted.
        /// </summary>
        public void AddGeofences(GeofencingRequest request, PendingIntent pendingIntent)
        {
            foreach (GeofenceBuilder.Fence fence in request.Geofences)
            {
                _fences[fence.RequestId] = (fence, pendingIntent);
                DeviceLog.Write($"geofence added {fence.RequestId} {fence.Region} transitions={fence.Transitions}");
            }
        }

        public void RemoveGeofences(IList<string> requestIds)
        {
            foreach (var id in requestIds)
                if (_fences.Remove(id)) DeviceLog.Write($"geofence removed {id}");
        }

        /// <summary>Host: the device enters (1) or leaves (2) a fence.</summary>
        public static void Transition(string requestId, int transition)
        {
            if (!Instance._fences.TryGetValue(requestId, out var entry) || (entry.Fence.Transitions & transition) == 0 || entry.Fence.Expires < DateTime.Now)
                return;
            var intent = entry.Intent;
            intent.Context.SendBroadcast(GeofencingEvent.Fill(new Intent(intent.Context, intent.Intent.Component!), transition, requestId));
        }

        internal static GeofencingClient Get() => Instance;
    }

    public static class LocationServices
    {
        public static GeofencingClient GetGeofencingClient(Context context) => GeofencingClient.Get();
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly List<string> _parts = new();
            /// <summary>
            /// The channel id is ignored, so a notification is logged even for a channel that was
            /// never created, whereas Android 8 and later do not show it.
            /// </summary>
            public Builder(Context context, string channelId) { }
            /// <summary>
            /// The icon is not checked, whereas Android rejects a notification posted without a
            /// valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string? title) => Add(title);
            public Builder SetSubText(string? text) => Add(text);
            public Builder SetContentText(string? text) => Add(text);
            public Builder SetGroup(string? group) => Add(group == null ? null : $"[{group}]");
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => new() { Text = string.Join(" | ", _parts) };

            Builder Add(string? part)
            {
                if (!string.IsNullOrEmpty(part)) _parts.Add(part);
                return this;
            }
        }
    }

    /// <summary>Shows a notification only while the app holds POST_NOTIFICATIONS, as Android 13+ does.</summary>
    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new();

        public void Notify(int id, Notification notification) =>
            DeviceLog.Write(Context.IsGranted("android.permission.POST_NOTIFICATIONS")
                ? $"notification {id} {notification.Text}"
                : $"notification {id} not shown: no permission");
    }
}
