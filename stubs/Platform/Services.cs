// Stand-in for the Google services that this machine cannot reach: Firebase Cloud Messaging and
// Analytics, Google sign-in and the Play in-app review. Called members only. The host sets what
// each returns (a new FCM token, a push message, the signed-in account's id token); the app's
// requests are written to DeviceLog.
using Android.Content;
using Android.OS;

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        readonly Notification? _notification;
        public RemoteMessage(Notification? notification) => _notification = notification;
        public Notification? GetNotification() => _notification;

        public class Notification
        {
            public Notification(string? title, string? body) => (Title, Body) = (title, body);
            public string? Title { get; }
            public string? Body { get; }
        }
    }

    /// <summary>The app's messaging service; the system creates it from the manifest.</summary>
    public class FirebaseMessagingService : Java.Lang.Object
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    /// <summary>
    /// Hands out this install's registration token (made once, like a new install), replaces it
    /// when the host rotates it, and passes push messages to the app's messaging service.
    /// </summary>
    public class FirebaseMessaging
    {
        public static FirebaseMessaging Instance { get; } = new();

        string _token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();

        /// <summary>Host: the app's messaging service class, from its manifest.</summary>
        public Type? ServiceType { get; set; }

        public Task<string> GetToken() => Task.FromResult(_token);

        /// <summary>Host: Firebase issues a new registration token.</summary>
        public void NewToken(string token)
        {
            _token = token;
            Service()?.OnNewToken(token);
        }

        /// <summary>Host: a push message with a notification arrives.</summary>
        public void Deliver(string title, string body) => Service()?.OnMessageReceived(new RemoteMessage(new RemoteMessage.Notification(title, body)));

        FirebaseMessagingService? Service() => ServiceType == null ? null : (FirebaseMessagingService)Activator.CreateInstance(ServiceType)!;
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        public static FirebaseAnalytics GetInstance(Context context) => new();

        public void LogEvent(string name, Bundle? parameters) => DeviceLog.Write($"analytics {name} {parameters}".TrimEnd());
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInAccount
    {
        public GoogleSignInAccount(string idToken) => IdToken = idToken;
        public string IdToken { get; }
    }

    public class GoogleSignInClient
    {
        /// <summary>Shows the account picker; null when the user cancels.</summary>
        public Task<GoogleSignInAccount?> SignInAsync()
        {
            DeviceLog.Write("google sign-in");
            return Task.FromResult(GoogleSignIn.NextIdToken is string token ? new GoogleSignInAccount(token) : null);
        }
    }

    public static class GoogleSignIn
    {
        /// <summary>Host: the id token of the account the user picks next; null cancels.</summary>
        public static string? NextIdToken { get; set; }

        public static GoogleSignInClient GetClient(Android.App.Activity activity) => new();
    }
}

namespace Xamarin.Google.Android.Play.Core.Review
{
    public class ReviewInfo { }

    public interface IReviewManager
    {
        Task<ReviewInfo> RequestReviewFlowAsync();
        Task LaunchReviewFlowAsync(global::Android.App.Activity activity, ReviewInfo info);
    }

    public static class ReviewManagerFactory
    {
        public static IReviewManager Create(Context context) => new Store();

        class Store : IReviewManager
        {
            public Task<ReviewInfo> RequestReviewFlowAsync()
            {
                DeviceLog.Write("review flow requested");
                return Task.FromResult(new ReviewInfo());
            }

            public Task LaunchReviewFlowAsync(global::Android.App.Activity activity, ReviewInfo info)
            {
                DeviceLog.Write("review flow launched");
                return Task.CompletedTask;
            }
        }
    }
}
