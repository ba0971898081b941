// Part of the Android platform stand-in (stubs/Android), added for the Droid app's screens:
// the members their Droid classes call that the rest of the stand-in lacks.
//   - ExifInterface reads no EXIF tags: every picture reads as upright (Normal).
//   - Google Cloud Messaging's InstanceID gives the install a token of its own, kept in the
//     app's data folder; nothing is registered anywhere.
//   - GcmListenerService receives only what a test's own AndroidHost.DeliverPushMessage hands it.
using System;
using System.IO;
using Android.Content;

namespace Android
{
	public static class Manifest
	{
		public static class Permission
		{
			public const string Camera = "android.permission.CAMERA";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}

namespace Android.Media
{
	public enum Orientation { Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

	public class ExifInterface : Java.Lang.Object
	{
		public const string TagOrientation = "Orientation";
		public ExifInterface (string filename) { }
		public int GetAttributeInt (string tag, int defaultValue) => defaultValue;
	}
}

namespace Android.Gms.Gcm
{
	public static class GoogleCloudMessaging
	{
		public const string InstanceIdScope = "GCM";
	}

	[Android.Runtime.Register ("com/google/android/gms/gcm/GcmListenerService")]
	public abstract class GcmListenerService : Android.App.Service
	{
		public virtual void OnMessageReceived (string from, Android.OS.Bundle data) { }
	}
}

namespace Android.Gms.Gcm.Iid
{
	public class InstanceID : Java.Lang.Object
	{
		readonly string file;
		InstanceID (string file) { this.file = file; }

		public static InstanceID GetInstance (Context context) => new InstanceID (Path.Combine (context.FilesDir.Path, "gcm_instance_id"));

		public string GetToken (string authorizedEntity, string scope, Android.OS.Bundle extras)
		{
			if (!File.Exists (file))
				File.WriteAllText (file, Guid.NewGuid ().ToString ("N"));
			return authorizedEntity + ":" + File.ReadAllText (file);
		}
	}
}
