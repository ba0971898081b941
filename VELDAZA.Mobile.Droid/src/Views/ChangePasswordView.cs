/*
 * An activity whose whole screen comes from the change-password layout, so what it shows and does
 * is set by that layout's bindings.
 */
using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Changes the account's password.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChangePasswordView : BaseView
    {
        public ChangePasswordView()
        {
            ResourceId = Resource.Layout.change_password_page;
        }
    }
}
