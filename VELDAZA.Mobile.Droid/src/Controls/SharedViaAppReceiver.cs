using Android.App;
using Android.Content;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// Told by the share sheet which app the user shared a page with; records it for analytics
    /// with the page the sharing intent named.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class SharedViaAppReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var message = new AnalyticsEventMessage(this, AnalyticsEvent.Shared);
            var chosen = intent.Extras?.Get("android.intent.extra.CHOSEN_COMPONENT") as ComponentName;
            message.EventProperties.Add("app", chosen?.ClassName);
            foreach (var key in new[] { "pageShortName", "isPageOwner", "crowdfundingPage_name", "charityId" })
                if (intent.HasExtra(key))
                    message.EventProperties.Add(key, intent.Extras.Get(key)?.ToString());
            Mvx.Resolve<IMvxMessenger>().Publish(message);
        }
    }
}
