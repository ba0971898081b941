using Android.Content;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The file path behind a picked content URI, when it names a file on the device.
    /// </summary>
    public static class AndroidPathService
    {
        public static string GetPath(Context context, Android.Net.Uri uri)
        {
            var path = uri?.Path;
            return uri != null && (uri.Scheme == "file" || uri.Scheme == null) && System.IO.File.Exists(path) ? path : null;
        }
    }
}
