/*
 * The launcher activity. It shows the splash layout while MvvmCross setup runs and, because of
 * NoHistory, is left out of the back stack. It forces a garbage collection when it stops and again
 * when it is destroyed.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Droid.Views;
using Android.Views;
using Android.Content;
using VELDAZA.Mobile.Core;

namespace VELDAZA.Mobile.Droid
{
    [Activity(Label = "BraneNo",
              MainLauncher = true,
              Icon = "@drawable/icon",
              Theme = "@style/Theme.Splash",
              WindowSoftInputMode = SoftInput.AdjustResize,
              NoHistory = true,
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.splash_screen)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        protected override void OnStop()
        {
            base.OnStop();
            System.GC.Collect();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            System.GC.Collect();
        }

        public int GetStatusBarHeight()
        {
            int height = 0;
            // Looks up the platform's "status_bar_height" dimension; an id of 0 means it was not
            // found, so the height stays 0.
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                height = Resources.GetDimensionPixelSize(resourceId);
            }
            return height;
        }
    }
}
