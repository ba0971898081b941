/*
 * Stores one AppSettings record under the fixed "appsettings" key and uses it to track whether the
 * what's-new screen has been shown. The read method treats a missing record as not yet seen. Both
 * methods swallow errors: a NullReferenceException is ignored silently, and any other exception is
 * published on the messenger as a message.
 */
using System;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.DataAccess;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core
{
	public class AppSettingsService : IAppSettingsService
	{
		const string AppSettingsKey = "appsettings";

		readonly IStorageRepository _storageRepository;
		readonly IMvxMessenger _messenger;

		public AppSettingsService(IStorageRepository storageRepository, IMvxMessenger messenger)
        {
			_storageRepository = storageRepository;
			_messenger = messenger;
		}

		public async Task<bool> HasWhatsNewBeenDisplayedAsync()
		{
			try
			{
				var settings = await _storageRepository.GetAsync<AppSettings>(AppSettingsKey);
				return settings != null && settings.HasWhatsNewBeenSeen;
			}
			catch (NullReferenceException)
			{
				// On failure the method reports true, so the what's-new screen is skipped rather
				// than shown again whenever storage cannot be read.
				return true;
			}
			catch (Exception ex)
			{
				_messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
				return true;
			}
		}

		public async Task WhatsNewHasBeenDisplayedAsync()
		{
			try
			{
				// A missing record is replaced by a new AppSettings, so the first save creates it.
				// Other stored settings survive because the loaded object is written back whole.
				var settings = await _storageRepository.GetAsync<AppSettings>(AppSettingsKey) ?? new AppSettings();
				settings.HasWhatsNewBeenSeen = true;
				await _storageRepository.SaveAsync<AppSettings>(AppSettingsKey, settings);
			}
			catch (NullReferenceException)
			{
				return;
			}
			catch (Exception ex)
			{
				_messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
				return;
			}
        }
    }
}
