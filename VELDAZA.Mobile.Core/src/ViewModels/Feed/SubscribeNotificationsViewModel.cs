/*
 * Drives the prompt that asks the user to turn on push notifications. Accepting either opens the
 * app settings or subscribes to every category and then asks for permission. Both commands catch
 * exceptions from the notification services and report them as a message. Afterwards they always
 * publish a dismiss message with a result and an analytics event tagged with the caller's source.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public class SubscribeNotificationsViewModel : ActivityViewModel, ISubscribeNotificationsViewModel
	{
		private IMvxMessenger _messenger;
		private IPushNotificationsService _pushNotificationService;
		private INotificationsRegistrationService _notificationsRegistrationService;
		private IAppInfoService _appInfoService;

		/// <summary>
		/// Keeps its own messenger, because the base class is given only the configuration
		/// settings.
		/// </summary>
		public SubscribeNotificationsViewModel(IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings
			,IPushNotificationsService pushNotificationService, INotificationsRegistrationService notificationsRegistrationService,
			IAppInfoService appInfoService)
			: base(configurationSettings)
		{
			_messenger = messenger;
			_pushNotificationService = pushNotificationService;
			_notificationsRegistrationService = notificationsRegistrationService;
			_appInfoService = appInfoService;
		}
		public ICommand SubscribeNotificationsCommand
		{
			get
			{
				// The async lambda runs as fire-and-forget, so the command returns before the
				// subscription finishes. Exceptions thrown outside the try block do not reach the
				// caller.
				return new MvxCommand<string>(async (source) =>
				{
					var success = false;
					// When the user can be sent to settings, opening them counts as Success, even
					// though this code does not check that notifications were enabled.
					if (_notificationsRegistrationService.CanShowSettingsToRegisterForNotifications())
					{
						_appInfoService.OpenAppSettings();
						success = true;
					}
					else
					{
						try
						{
							// Subscribes first, so if SubscribeToAllCategories throws, permission
							// is never requested and the result is Error.
							await _pushNotificationService.SubscribeToAllCategories();
							_notificationsRegistrationService.RequestPermissionForNotifications();
							success = true;

						}
						catch (Exception ex)
						{
							_messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
						}
					}

					var result = success ? DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Success : DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Error;
					_messenger.Publish(new DismissSubscribeNotificationsPromptMessage(this) { Result = result });

					// The accepted event is published on both Success and Error.
					var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Subscribe_Notification_Prompt_Accepted);
					analyticsEvent.EventProperties.Add("source", source);
					_messenger.Publish(analyticsEvent);

				});
			}
		}

		public ICommand DismissSubscribeNotificationsPromptCommand
		{
			get
			{
				return new MvxCommand<string>((source) =>
				{
					try
					{
						// A failure here is only reported, and the prompt is still dismissed as
						// Cancelled.
						_pushNotificationService.DismissPromptSubscribeNotifications();
					}
					catch (Exception ex)
					{
						_messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
					}

					_messenger.Publish(new DismissSubscribeNotificationsPromptMessage(this) { Result = DismissSubscribeNotificationsPromptMessage.NotificationsSubcriptionResult.Cancelled });

					var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Subscribe_Notification_Prompt_Declined);
					analyticsEvent.EventProperties.Add("source", source);
					_messenger.Publish(analyticsEvent);
				});
			}		
		}
	}
}
