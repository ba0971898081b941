using System;
using Android.Content;
using Android.Provider;
using VELDAZA.Mobile.Droid.Services;

namespace VELDAZA.Mobile.Droid
{
    /// <summary>
    /// The intents that take a photo with the camera (saved where FileSystemService looks for the
    /// latest picture) and pick an image file.
    /// </summary>
    public static class IntentFactory
    {
        public static Intent CreateCameraChooserIntent()
        {
            var file = new Java.IO.File(FileSystemService.CapturedImagesDirectory, string.Format("IMG_{0:yyyyMMdd_HHmmss}.jpg", DateTime.Now));
            var intent = new Intent(MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(file));
            return intent;
        }

        public static Intent CreateFileChooserIntent()
        {
            var intent = new Intent(Intent.ActionGetContent);
            intent.SetType("image/*");
            intent.AddCategory(Intent.CategoryOpenable);
            return intent;
        }
    }
}
