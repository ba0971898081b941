using System;
using Android.Gms.Common;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Base of the app's activities: shows the layout a subclass names in ResourceId, makes itself
    /// the activity the user interaction shows on while it is in front, and offers the members the
    /// fragments have in BaseFragment.
    /// </summary>
    public class BaseView : MvxAppCompatActivity
    {
        private IMvxMessenger _messenger;
        private IUserInteraction _userInteraction;

        public BaseView()
        {
        }

        protected int ResourceId { get; set; }

        public IMvxMessenger Messenger => _messenger ?? (_messenger = Mvx.Resolve<IMvxMessenger>());

        public IUserInteraction UIInteraction => _userInteraction ?? (_userInteraction = Mvx.Resolve<IUserInteraction>());

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (ResourceId != 0)
                SetContentView(ResourceId);
        }

        /// <summary>
        /// True while one of the app's screens is in front (resumed).
        /// </summary>
        public static bool IsInFront { get; private set; }

        protected override void OnResume()
        {
            base.OnResume();
            ((UserInteraction)UIInteraction).CurrentActivity = this;
            IsInFront = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            IsInFront = false;
        }

        public int GetStatusBarHeight()
        {
            return BaseFragment.GetStatusBarHeight(Resources);
        }

        public bool IsPlayServicesAvailable()
        {
            return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) == ConnectionResult.Success;
        }

        public void LogException(Exception ex)
        {
            Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
        }
    }
}
