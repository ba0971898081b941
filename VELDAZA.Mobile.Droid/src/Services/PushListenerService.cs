using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.OS;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Droid.Views;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Receives the app's push messages from Google Cloud Messaging. With a screen of the app in
    /// front the message goes straight to the push notifications service; otherwise a notification
    /// is posted whose tap opens the tabbed home with the message's data as its extras.
    /// </summary>
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class PushListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle data)
        {
            if (BaseView.IsInFront)
            {
                Mvx.Resolve<IPushNotificationsService>().ReceivedRemoteNotification(NotificationHelper.GetNotificationPayload(data), true);
                return;
            }

            var intent = new Intent(this, typeof(TabbedHomeView)).AddFlags(ActivityFlags.ClearTop).PutExtras(data);
            var notification = new Notification.Builder(this)
                .SetSmallIcon(Resource.Drawable.icon)
                .SetContentTitle(data.GetString("messageHeading") ?? GetString(Resource.String.app_name))
                .SetContentText(data.GetString("message"))
                .SetAutoCancel(true)
                .SetContentIntent(PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot))
                .Build();
            ((NotificationManager)GetSystemService(NotificationService)).Notify(0, notification);
        }
    }
}
