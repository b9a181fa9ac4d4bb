/*
 * Keeps one shared holder between the native app and a single TELSAVELWebView, so values that
 * arrive before the page builds the view are not lost. Tokens and the loaded URI can be set at any
 * time and are only stored then. Assigning TELSAVELView loads the start URL and pushes each stored
 * token into the view. After that, NFC tags, geofence responses, pop-up messages and back presses
 * are passed straight to the view, and each is dropped while no view is set.
 */
using static ObveDex.Communication.Messaging;
using Plugin.NFC;
using static LanlaNex.AppWebCrossComm.Geofence;

namespace ObveDex
{
    /// <summary>
    /// Process-wide holder for the single web view. It caches tokens that arrive before the view
    /// exists and replays them when TELSAVELView is assigned.
    /// </summary>
    public class CrossPlatformWebview
    {
        private Uri? _loadedUri;
        public Uri? loadedUri
        {
            get { return _loadedUri; }
            set
            {
                if (_loadedUri != value)
                {
                    _loadedUri = value;
                }

                // The view reloads on every set of a non-null URI while a view exists, even when
                // the value has not changed. With no view yet, the URI is only stored and is used
                // once TELSAVELView is assigned.
                if (_loadedUri != null && _telsavelView != null)
                {
                    _telsavelView.Source = new UrlWebViewSource() { Url = getUrlString() };
                }
            }
        }

        private TELSAVELWebView? _telsavelView;
        public TELSAVELWebView? TELSAVELView
        {
            set
            {
                _telsavelView = value;
                // The source is set before the tokens are pushed, so the page starts loading
                // first.
                if (_telsavelView != null)
                {
                    _telsavelView.Source = new UrlWebViewSource() { Url = getUrlString() };
                }
                // These three calls run even when value is null. Each one checks _telsavelView and
                // does nothing in that case.
                StoreFirebaseMessagingToken();
                SendGoogleUserCreds();
                SendAppleUserCreds();
            }

            get
            {
                return _telsavelView;
            }
        }

        private string _FcmToken = string.Empty;
        public string FcmToken
        {
            get { return _FcmToken; }
            set
            {
                _FcmToken = value;
                StoreFirebaseMessagingToken();
            }
        }
        /// <summary>
        /// Writes the backing field directly instead of going through the FcmToken setter, so the
        /// view gets RefreshToken rather than an FcmToken assignment. With no view, the token is
        /// kept and pushed by StoreFirebaseMessagingToken once a view is assigned.
        /// </summary>
        public void TokenRefresh(string token)
        {
            _FcmToken = token;
            _telsavelView?.RefreshToken(token);
        }

        private string _GoogleIDToken = string.Empty;
        /// <summary>
        /// The getter is private, so only this class reads the token back, and only to send it to
        /// the view.
        /// </summary>
        public string GoogleIDToken { private get { return _GoogleIDToken; } set { _GoogleIDToken = value; SendGoogleUserCreds(); } }

        private string _AppleIDToken = string.Empty;
        public string AppleIDToken { private get { return _AppleIDToken; } set { _AppleIDToken = value; SendAppleUserCreds(); } }

        /// <summary>
        /// Builds the start URL from the version-tracking values, a random number and the query of
        /// loadedUri if it has one.
        /// </summary>
        public string getUrlString()
        {
            string nativeVersion = VersionTracking.Default.CurrentVersion;
            string nativeBuild = VersionTracking.Default.CurrentBuild;

            // A new number from 0 to 999999 on each call, so two loads almost never ask for the
            // same URL.
            int cacheBurstInt = new Random().Next(1000000);
            string domain = "https://app.tickets.example/";
            string platform = "android";

            string qsArgs = string.Empty;
            if(loadedUri != null && !string.IsNullOrWhiteSpace(loadedUri.Query))
            {
                qsArgs = loadedUri.Query;
                // The leading "?" is removed and "&" is put in front, so the query can be appended
                // after the fixed arguments. For example, "?a=1&b=2" becomes "&a=1&b=2".
                qsArgs = qsArgs.Substring(1, qsArgs.Length - 1);
                qsArgs = "&" + qsArgs;
            }

            var url = $"{domain}?id=velnovia&native={platform}&natbuild={nativeBuild}&natver={nativeVersion}&dynamic={cacheBurstInt}{qsArgs}";

            return url;
        }

        private void SendGoogleUserCreds()
        {
            if (_telsavelView != null && !string.IsNullOrWhiteSpace(GoogleIDToken))
            {
                _telsavelView.SubmitGoogleFirebaseSignIn(GoogleIDToken);
            }
        }

        public async void SendLocalNotification(
             int id,
             string title,
             string? subtitle      = null,
             string? description   = null,
             string? group         = null,
             int? badgeNumber      = null,
             DateTime? notifyTime  = null,
             TimeSpan? repeatInterval = null)
        {
            // Shown at once; no caller schedules one for later.
            var context = Android.App.Application.Context;
            // Posts on the "default" channel with auto-cancel, so a tap dismisses the
            // notification. Notify replaces any shown notification with the same id.
            var notification = new AndroidX.Core.App.NotificationCompat.Builder(context, "default")
                .SetSmallIcon(Android.Resource.Drawable.IcDialogInfo)
                .SetContentTitle(title)
                .SetSubText(subtitle)
                .SetContentText(description)
                .SetGroup(group)
                .SetAutoCancel(true)
                .Build();
            AndroidX.Core.App.NotificationManagerCompat.From(context).Notify(id, notification);
        }

        private void SendAppleUserCreds()
        {
            if (_telsavelView != null && !string.IsNullOrWhiteSpace(AppleIDToken))
            {
                _telsavelView.SubmitAppleFirebaseSignIn(AppleIDToken);
            }
        }

        /// <summary>
        /// Sends the push token only when both a view and a non-blank token exist, so an empty
        /// token never overwrites the view's value.
        /// </summary>
        private void StoreFirebaseMessagingToken()
        {
            if (_telsavelView != null && !string.IsNullOrWhiteSpace(FcmToken))
            {
                _telsavelView.FcmToken = FcmToken;
            }
        }

        /// <summary>
        /// Always returns true, whether or not a view exists to navigate back in.
        /// </summary>
        public Boolean BackButtonPressed()
        {
            if (_telsavelView != null)
            {
                _telsavelView.NavigateBack();
            }
            return true;
        }

        public void ReceievedNFC(ITagInfo tagInfo)
        {
            _telsavelView?.ReceievedNFC(tagInfo);
        }

        public void RecievedGeoLocationPop(TriggerResponse resp)
        {
            _telsavelView?.RecievedGeoLocationPop(resp);
        }

        public void popMessage(string title, string data)
        {
            // Wraps the title and data as a PopMessage serialized to JSON and sends it over the
            // cross-communication channel.
            _telsavelView?.SubmitCrossCommCommand(new PopMessage(title, data).ToJson());
        }

        private bool _isCheckingLocation;
        private CancellationTokenSource? _cancelTokenSource;

        private CrossPlatformWebview() { }
        /// <summary>
        /// Double-checked locking: the volatile field and the second null check under the lock make
        /// concurrent first calls build only one instance. The private constructor prevents any
        /// other instance.
        /// </summary>
        private static volatile CrossPlatformWebview? _Instance;
        private static readonly object locker = new object();
        public static CrossPlatformWebview Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (locker)
                    {
                        if (_Instance == null)
                        {
                            _Instance = new CrossPlatformWebview();
                        }
                    }
                }
                return _Instance;
            }
        }
    }
}
