/*
 * Shows an alert, quoting the view model's character limit, when the view model reports that
 * posting an update failed. The handler is attached in OnCreate and detached in OnDestroy.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Posts an update on a fundraising page.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class PostFundraisingUpdateView : BaseView
    {
        public PostFundraisingUpdateView()
        {
            ResourceId = Resource.Layout.post_fundraising_update_page;
        }

        PostFundraisingUpdateViewModel PostUpdateViewModel
        {
            get { return ViewModel as PostFundraisingUpdateViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            PostUpdateViewModel.PostUpdateFailed += PostUpdateFailed;
        }

        void PostUpdateFailed(object sender, EventArgs e)
        {
            // The limit is read when the alert is shown, so with a MaxCharacters of 500 the
            // message ends "up to 500 characters."
            UIInteraction.Alert(string.Format("Sorry, your update could not be posted. Updates can be up to {0} characters.", PostUpdateViewModel.MaxCharacters), (Action)null);
        }

        protected override void OnDestroy()
        {
            PostUpdateViewModel.PostUpdateFailed -= PostUpdateFailed;
            base.OnDestroy();
        }
    }
}
