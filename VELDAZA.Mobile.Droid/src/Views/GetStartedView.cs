using Android.App;
using Android.Content.PM;
using Android.Views;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The first screen when no one is signed in: log in, log in with Facebook, and the terms and
    /// privacy links, all bound in its layout.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class GetStartedView : BaseView
    {
        public GetStartedView()
        {
            ResourceId = Resource.Layout.view_get_started;
        }
    }
}
