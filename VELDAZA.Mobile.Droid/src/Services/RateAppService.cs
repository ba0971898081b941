/*
 * Opens the app's Play Store page from the PackageName setting with a view intent.
 */
using Android.Content;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Opens the app's Play Store page.
    /// </summary>
    public class RateAppService : IRateAppService
    {
        private readonly Context _context;
        private readonly IAppPlatformConfigurationSettings _settings;

        public RateAppService(Context context, IAppPlatformConfigurationSettings settings)
        {
            _context = context;
            _settings = settings;
        }

        public void RedirectToRateApp()
        {
            // The market: scheme is handled by the Play Store app; with no app that handles it,
            // StartActivity throws ActivityNotFoundException.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + _settings.PackageName));
            // NewTask is needed because an activity started from a context that is not an activity
            // must start in a new task.
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
