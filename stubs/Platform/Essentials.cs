// Stand-in for the MAUI Essentials members that the app calls, with their Android behaviour: the
// plain-net10.0 Essentials throws for every device call. Same namespaces and names; each keeps
// the state that the host sets (network, permissions, location fix, sign-in result) and writes
// what the app asks of the device to DeviceLog.
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public static class Connectivity
    {
        public static IConnectivity Current => Device;

        /// <summary>Host side of the device's network state.</summary>
        public static DeviceConnectivity Device { get; } = new();

        public class DeviceConnectivity : IConnectivity
        {
            public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
            public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

            public void SetNetworkAccess(NetworkAccess access)
            {
                if (access == NetworkAccess) return;
                NetworkAccess = access;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access));
            }
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
        Limited = 5
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message) { }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>Granted only when every runtime permission it requires is granted on the device.</summary>
        public class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => Array.Empty<(string, bool)>();

            public override Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(
                RequiredPermissions.Where(p => p.isRuntime).All(p => Context.IsGranted(p.androidPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);

            /// <summary>
            /// Shows no prompt and grants nothing: it logs the runtime permissions still missing
            /// and returns the current status, whereas MAUI on Android asks the user through the
            /// system dialog and returns what they chose.
            /// </summary>
            public override Task<PermissionStatus> RequestAsync()
            {
                var missing = RequiredPermissions.Where(p => p.isRuntime && !Context.IsGranted(p.androidPermission)).Select(p => p.androidPermission).ToArray();
                if (missing.Length > 0)
                    DeviceLog.Write($"request permission {string.Join(" ", missing)}");
                return CheckStatusAsync();
            }
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new[] { ("android.permission.ACCESS_COARSE_LOCATION", true), ("android.permission.ACCESS_FINE_LOCATION", true) };
        }

        public class LocationAlways : BasePlatformPermission
        {
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions =>
                new LocationWhenInUse().RequiredPermissions.Append(("android.permission.ACCESS_BACKGROUND_LOCATION", true)).ToArray();
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
    }

    /// <summary>Runs the work on the main thread's looper, at once when already there.</summary>
    public static class MainThread
    {
        public static bool IsMainThread => SynchronizationContext.Current == Looper.MainLooper;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread) action();
            else Looper.MainLooper.Post(action);
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread) return funcTask();
            var done = new TaskCompletionSource<T>();
            Looper.MainLooper.Post(async () =>
            {
                try { done.SetResult(await funcTask()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task;
        }
    }

    public static class Platform
    {
        public static Android.App.Activity? CurrentActivity { get; set; }
    }

    public interface IVersionTracking
    {
        string CurrentVersion { get; }
        string CurrentBuild { get; }
    }

    /// <summary>
    /// Reads the version name and code that the app's project sets (ApplicationDisplayVersion,
    /// ApplicationVersion), which the app's assembly carries in place of the Android manifest.
    /// </summary>
    public static class VersionTracking
    {
        public static IVersionTracking Default { get; } = new AppVersion();

        class AppVersion : IVersionTracking
        {
            public string CurrentVersion => Read("ApplicationDisplayVersion");
            public string CurrentBuild => Read("ApplicationVersion");

            static string Read(string key) => Android.App.Application.Context.GetType().Assembly
                .GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == key)?.Value ?? "";
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        /// <summary>
        /// The launch mode is ignored and the result is always true, whereas MAUI on Android opens
        /// a Custom Tab for SystemPreferred and an external browser for External.
        /// </summary>
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            DeviceLog.Write($"browser {uri.AbsoluteUri}");
            return Task.FromResult(true);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public class ShareTextRequest
    {
        public string? Title { get; set; }
        public string? Subject { get; set; }
        public string? Text { get; set; }
        public string? Uri { get; set; }
    }

    public interface IShare
    {
        Task RequestAsync(ShareTextRequest request);
    }

    public static class Share
    {
        public static IShare Default { get; } = new ShareSheet();

        class ShareSheet : IShare
        {
            public Task RequestAsync(ShareTextRequest request)
            {
                DeviceLog.Write($"share title={request.Title} subject={request.Subject} text={request.Text} uri={request.Uri}");
                return Task.CompletedTask;
            }
        }
    }
}

namespace Microsoft.Maui.Authentication
{
    public class WebAuthenticatorResult
    {
        public string? IdToken { get; init; }
    }

    public interface IWebAuthenticator
    {
        Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl);
    }

    /// <summary>
    /// The browser sign-in returns the id token that the host set; without one the user cancels
    /// (TaskCanceledException, as Essentials throws).
    /// </summary>
    public static class WebAuthenticator
    {
        public static IWebAuthenticator Default { get; } = new Browser();

        /// <summary>Host: the id token the next sign-in returns; null cancels it.</summary>
        public static string? NextIdToken { get; set; }

        class Browser : IWebAuthenticator
        {
            public Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
            {
                DeviceLog.Write($"sign-in {url.AbsoluteUri}");
                return NextIdToken is string token
                    ? Task.FromResult(new WebAuthenticatorResult { IdToken = token })
                    : Task.FromException<WebAuthenticatorResult>(new TaskCanceledException());
            }
        }
    }
}

namespace Microsoft.Maui.Devices
{
    using Microsoft.Maui.ApplicationModel;

    public enum HapticFeedbackType
    {
        Click = 0,
        LongPress = 1
    }

    public interface IHapticFeedback
    {
        void Perform(HapticFeedbackType type);
    }

    public static class HapticFeedback
    {
        public static IHapticFeedback Default { get; } = new Haptics();

        class Haptics : IHapticFeedback
        {
            public void Perform(HapticFeedbackType type) => DeviceLog.Write($"haptic {type}");
        }
    }

    public interface IVibration
    {
        bool IsSupported { get; }
        void Vibrate(TimeSpan duration);
        void Cancel();
    }

    public static class Vibration
    {
        public static IVibration Default => Device;

        /// <summary>Host side: whether the device has a vibrator.</summary>
        public static Vibrator Device { get; } = new();

        public class Vibrator : IVibration
        {
            public bool IsSupported { get; set; } = true;

            /// <summary>
            /// The duration is logged as given, whereas MAUI clamps it to between zero and five
            /// seconds before vibrating.
            /// </summary>
            public void Vibrate(TimeSpan duration)
            {
                if (!IsSupported) throw new FeatureNotSupportedException();
                DeviceLog.Write($"vibrate {duration.TotalMilliseconds} ms");
            }

            public void Cancel()
            {
                if (!IsSupported) throw new FeatureNotSupportedException();
                DeviceLog.Write("vibrate cancel");
            }
        }
    }
}

namespace Microsoft.Maui.Devices.Sensors
{
    using Microsoft.Maui.ApplicationModel;

    public class Location
    {
        public Location(double latitude, double longitude) => (Latitude, Longitude) = (latitude, longitude);
        public double Latitude { get; }
        public double Longitude { get; }
        public double? Altitude { get; init; }
        public double? Accuracy { get; init; }
        public double? VerticalAccuracy { get; init; }
        public double? Course { get; init; }
        public double? Speed { get; init; }
        public DateTimeOffset Timestamp { get; init; } = DateTimeOffset.UtcNow;
    }

    public interface IGeolocation
    {
        Task<Location?> GetLocationAsync();
    }

    /// <summary>Answers with the host's fix, or null without one; needs the location permission.</summary>
    public static class Geolocation
    {
        public static IGeolocation Default { get; } = new Gps();

        /// <summary>Host: the device's current fix.</summary>
        public static Location? Fix { get; set; }

        class Gps : IGeolocation
        {
            /// <summary>
            /// This stub has no device location switch, whereas MAUI throws
            /// FeatureNotEnabledException when location services are turned off.
            /// </summary>
            public async Task<Location?> GetLocationAsync()
            {
                if (await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>() != PermissionStatus.Granted)
                    throw new PermissionException("LocationWhenInUse permission was not granted: Denied");
                return Fix;
            }
        }
    }
}

namespace Microsoft.Maui.Storage
{
    public interface IFileSystem
    {
        string AppDataDirectory { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new AppFiles();

        /// <summary>Host: the app's private files folder.</summary>
        public static string AppDataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "obvedex-files");

        class AppFiles : IFileSystem
        {
            string IFileSystem.AppDataDirectory => Directory.CreateDirectory(FileSystem.AppDataDirectory).FullName;
        }
    }
}
