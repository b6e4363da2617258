using Android.App;
using Firebase.Messaging;

namespace AndroidMobileBanking
{
    /// <summary>
    /// Receives Firebase Cloud Messaging events and hands them to LoginActivity, which stores a
    /// renewed token and flags it for upload.
    /// </summary>
    [Service(Exported = false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            LoginActivity.OnNewToken(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            LoginActivity.OnMessageReceived(message);
        }
    }
}
