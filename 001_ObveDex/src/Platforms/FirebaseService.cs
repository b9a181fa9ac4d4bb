using Firebase.Messaging;

namespace ObveDex
{
    /// <summary>
    /// The app's Firebase messaging service: a new registration token and a push message go to
    /// the page.
    /// </summary>
    public class FirebaseService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            CrossPlatformWebview.Instance.TokenRefresh(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            var notification = message.GetNotification();
            if (notification != null)
            {
                CrossPlatformWebview.Instance.popMessage(notification.Title ?? string.Empty, notification.Body ?? string.Empty);
            }
        }
    }
}
