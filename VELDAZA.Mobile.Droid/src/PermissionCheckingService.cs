using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace VELDAZA.Mobile.Droid
{
    /// <summary>
    /// Checks the permissions a photo request needs (camera and storage for a camera's request
    /// code, storage for a chooser's). When one is missing it asks for them, and the activity's
    /// OnRequestPermissionsResult carries on with the same request code.
    /// </summary>
    public class PermissionCheckingService
    {
        public bool CheckPermission(Context context, int requestCode)
        {
            var permissions = requestCode == (int)IntentRequestCode.RequestCodeProfilePictureCamera || requestCode == (int)IntentRequestCode.RequestCodeFundraisingPictureCamera
                ? new[] { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage }
                : new[] { Manifest.Permission.ReadExternalStorage };
            var missing = permissions.Where(p => ContextCompat.CheckSelfPermission(context, p) != Permission.Granted).ToArray();
            if (missing.Length == 0)
                return true;
            ActivityCompat.RequestPermissions((Activity)context, missing, requestCode);
            return false;
        }
    }
}
