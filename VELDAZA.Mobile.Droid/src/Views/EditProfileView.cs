/*
 * Lets the user change their profile picture and names. Tapping the picture starts a file chooser.
 * Its result comes back to OnActivityResult, which reads the chosen file whole into memory and
 * hands the bytes to the view model's upload command. Name validation failures from the view model
 * are shown as an alert.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using VELDAZA.Mobile.Core;
using VELDAZA.Mobile.Core.ViewModels.Settings;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The profile: picture (picked from the device's files), first and last name.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class EditProfileView : BaseView
    {
        public EditProfileView()
        {
            ResourceId = Resource.Layout.edit_profile_page;
        }

        EditProfileViewModel EditProfileViewModel
        {
            get { return ViewModel as EditProfileViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            FindViewById<TextView>(Resource.Id.edit_profile_picture).Click += (sender, e) =>
                StartActivityForResult(IntentFactory.CreateFileChooserIntent(), (int)IntentRequestCode.RequestCodeProfilePictureChooser);
            EditProfileViewModel.ValidationFailed += ValidationFailed;
        }

        void ValidationFailed(object sender, NamesValidationEventArgs e)
        {
            // Only one message is shown: the first-name message whenever the first name is
            // invalid, otherwise the last-name message.
            UIInteraction.Alert(e.FirstNameValid ? Strings.InvalidLastName : Strings.InvalidFirstName, (Action)null);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Results for other requests, a cancelled chooser and a result without a file URI are
            // all ignored.
            if (requestCode != (int)IntentRequestCode.RequestCodeProfilePictureChooser || resultCode != Result.Ok || data?.Data == null)
                return;

            // Both streams are disposed after the copy; the command receives the array that
            // ToArray copies out.
            using (var photoStream = ContentResolver.OpenInputStream(data.Data))
            using (var ms = new MemoryStream())
            {
                photoStream.CopyTo(ms);
                EditProfileViewModel.UploadProfileImageCommand.Execute(ms.ToArray());
            }
        }

        protected override void OnDestroy()
        {
            EditProfileViewModel.ValidationFailed -= ValidationFailed;
            base.OnDestroy();
        }
    }
}
