using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using LanlaNex.AppShellCrossComm;
using LanlaNex.AppWebCrossComm;
using Plugin.NFC;
using Xamarin.Google.Android.Play.Core.Review;

namespace ObveDex
{
    /// <summary>
    /// The app's only activity. It is the device side of the bridge: intents, runtime permissions,
    /// the NFC listener, the store review and Google sign-in.
    /// </summary>
    public class MainActivity : MauiAppCompatActivity
    {
        private const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        private const int NotificationPermissionRequestCode = 1001;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            CrossComm.MainActivity = this;
            CrossNFC.Init(this);
            // An app link that started the app becomes part of the first load.
            OpenAppLink(Intent);
            base.OnCreate(savedInstanceState);
            // A recreated activity must not register the listener twice.
            CrossNFC.Current.OnMessageReceived -= CrossPlatformWebview.Instance.ReceievedNFC;
            CrossNFC.Current.OnMessageReceived += CrossPlatformWebview.Instance.ReceievedNFC;
            new FirebaseManager().GetToken();
        }

        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            OpenAppLink(intent);
        }

        private static void OpenAppLink(Intent? intent)
        {
            if (intent?.DataString is string link && Uri.TryCreate(link, UriKind.Absolute, out var uri))
            {
                CrossPlatformWebview.Instance.loadedUri = uri;
            }
        }

        /// <summary>
        /// Opens the calendar's insert screen for the event (start in Unix seconds, end after its
        /// duration) and tells the page it worked; a start out of range throws to the caller.
        /// </summary>
        public static void AddCalendarEvent(Activity? activity, Calendar.Event calendarEvent)
        {
            var begin = DateTimeOffset.FromUnixTimeSeconds(calendarEvent.startDate);
            var end = begin.AddSeconds(calendarEvent.durationInSeconds ?? 0);
            var intent = new Intent(Intent.ActionInsert, Android.Net.Uri.Parse("content://com.android.calendar/events"))
                .PutExtra("title", calendarEvent.title)
                .PutExtra("description", calendarEvent.desc)
                .PutExtra("eventLocation", calendarEvent.location)
                .PutExtra("beginTime", begin.ToUnixTimeMilliseconds())
                .PutExtra("endTime", end.ToUnixTimeMilliseconds())
                .PutExtra("eventTimezone", calendarEvent.timezone);
            activity!.StartActivity(intent);
            CrossPlatformWebview.Instance.TELSAVELView?.SubmitCrossCommCommand(new Calendar.Response(true, false).ToJson());
        }

        public static void DialPhone(PhoneDialer.Request request)
        {
            Platform.CurrentActivity?.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + request.phoneNumber)));
        }

        public void ensureNotificationIsPrompted()
        {
            if (CheckPostNotificationPermission() != Permission.Granted)
            {
                RequestPermissions(new[] { PostNotifications }, NotificationPermissionRequestCode);
            }
        }

        public Permission CheckPostNotificationPermission() => CheckSelfPermission(PostNotifications);

        public Permission CheckCoarseLocation() => CheckSelfPermission("android.permission.ACCESS_COARSE_LOCATION");

        public Permission CheckFineLocation() => CheckSelfPermission("android.permission.ACCESS_FINE_LOCATION");

        /// <summary>
        /// Google services that the page asks for.
        /// </summary>
        public class AndroidServices
        {
            public static AndroidServices Instance { get; } = new();

            public async void RateApp()
            {
                try
                {
                    var activity = Platform.CurrentActivity!;
                    var manager = ReviewManagerFactory.Create(activity);
                    var reviewInfo = await manager.RequestReviewFlowAsync();
                    await manager.LaunchReviewFlowAsync(activity, reviewInfo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("RateApp ex=" + ex.Message);
                }
            }

            /// <summary>
            /// A cancelled sign-in sends nothing to the page.
            /// </summary>
            public async void GoogleSignIn()
            {
                try
                {
                    var account = await Android.Gms.Auth.Api.SignIn.GoogleSignIn.GetClient(Platform.CurrentActivity!).SignInAsync();
                    if (account != null)
                    {
                        CrossPlatformWebview.Instance.GoogleIDToken = account.IdToken;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("GoogleSignIn ex=" + ex.Message);
                }
            }
        }
    }
}
