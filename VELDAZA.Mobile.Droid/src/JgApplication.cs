/*
 * Android application object that lazily creates one analytics tracker and empties the shared
 * image cache on low memory.
 */
using System;

using Android.App;
using Android.Runtime;
using Android.Gms.Analytics;

using MvvmCross.Platform;

using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Droid.Services;

namespace VELDAZA.Mobile.Droid
{
	[Application(Label="@string/app_name", Icon="@drawable/icon", AllowBackup=true, Debuggable=false)]
	public class JgApplication : Application
	{
		public JgApplication (IntPtr handle, JniHandleOwnership ownerShip)
			: base (handle, ownerShip)
		{

		}

		Tracker _tracker;
		public Tracker GaTracker 
		{
			get 
			{
				if (_tracker == null) {
					GoogleAnalytics analytics = GoogleAnalytics.GetInstance(this);
					// The key comes from the MvvmCross container, so the settings must be
					// registered before first access.
					_tracker = analytics.NewTracker(Mvx.Resolve<IEnvironmentConfigurationSettings>().GoogleAnalyticsKey);
				}

				return _tracker;
			}
		}

		public override void OnLowMemory ()
		{
			base.OnLowMemory ();

			try 
			{
				// Any exception from clearing is swallowed so the callback returns normally.
				ImageMemoryCache.Instance.Clear();
			}
			catch
			{
				
			}
		}			
	}
}
