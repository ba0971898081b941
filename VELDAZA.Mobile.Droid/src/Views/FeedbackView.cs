using Android.App;
using Android.OS;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.ViewModels;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The screen the rate-the-app prompt opens for feedback: the contact-us form, whose request
    /// goes to the help desk. It is opened by a plain intent, so it loads its view model itself.
    /// </summary>
    [Activity(Label = "BraneNo")]
    public class FeedbackView : ContactUsView
    {
        protected override void OnCreate(Bundle bundle)
        {
            ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(new MvxViewModelRequest<ContactUsViewModel>(null, null, null), null);
            base.OnCreate(bundle);
        }
    }
}
