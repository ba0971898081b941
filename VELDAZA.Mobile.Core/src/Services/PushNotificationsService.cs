/*
 * Keeps the signed-in user's push-notification state in step between local storage, the API and
 * analytics, and turns received notifications into dialogs and page navigation. The subscription
 * methods read the current user, change the subscribed category list and device token, save the
 * user locally and send the same list to the API. Every subscription change keeps category 1 while
 * a user is signed in and removes it on log-out. Incoming payloads are logged as an analytics
 * event, sent to a handler by type, and then acknowledged to the API. Most public methods swallow
 * null-reference errors and pass other exceptions to the error-reporting message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Domain;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;


using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using MvvmCross.Core.Views;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Holds no mutable state of its own: every method re-reads the current user from IUserService
    /// and writes changes back with SaveUser. Page navigation goes through the view dispatcher, and
    /// dialogs go through an IUserInteraction resolved from the container on each use.
    /// </summary>
    public class PushNotificationsService : IPushNotificationsService
    {
		private readonly IMvxMessenger _messenger;
		private readonly IUserService _userService;
		private readonly INotificationsRegistrationService _notificationRegistrationService;
	    private readonly IAnalyticsService _analyticsService;
	    private readonly IStorageRepository _storageRepository;
	    private readonly IMvxViewDispatcher _viewDispatcher;
	    private readonly IFundraisingService _fundraisingService;
	    private readonly ICrowdfundingService _crowdfundingService;
	    private readonly IJGApiClient _apiClient;
	    private readonly IAppInfoService _appInfoService;
	    private readonly IMixPanelService _mixPanelService;

		/// <summary>
		/// Category id that SetUserNotificationSubscriptionsAsync,
		/// UpdateDeviceTokenAndSubscriptions and SubscribeToLoginNotificationCategory add when it
		/// is missing, and that UnsubscribeBecauseLoggingOut removes.
		/// </summary>
		const long LOGGED_IN_NOTIFICATIONCATEGORY_ID = 1;        

	    /// <summary>
	    /// The platform wrapper is used once for PlatformInit and is not kept in a field, so
	    /// platform set-up runs each time this service is constructed.
	    /// </summary>
	    public PushNotificationsService (IMvxMessenger messenger, IPlatformWrapper platformWrapper, IUserService userService, IAnalyticsService analyticsService, VELDAZA.Mobile.Core.Services.DataAccess.IStorageRepository storageRepository, INotificationsRegistrationService notificationRegistrationService, IMvxViewDispatcher viewDispatcher, IFundraisingService fundraisingService, ICrowdfundingService crowdfundingService, IJGApiClient apiClient, IAppInfoService appInfoService, IMixPanelService mixpanelService)
        {
			_analyticsService = analyticsService;
			_messenger = messenger;
			_userService = userService;
			_storageRepository = storageRepository;
	        _notificationRegistrationService = notificationRegistrationService;
	        _viewDispatcher = viewDispatcher;
	        _fundraisingService = fundraisingService;
	        _crowdfundingService = crowdfundingService;
            _apiClient = apiClient;
	        _appInfoService = appInfoService;
	        _mixPanelService = mixpanelService;

			platformWrapper.PlatformInit();
        }

		/// <summary>
		/// Replaces the local subscription list with the server's copy for a signed-in user who has
		/// a non-empty Guid. Nothing happens for a signed-out user.
		/// </summary>
		public async Task TrySyncronizeFromServer()
		{
			try
			{
				var user = await _userService.GetCurrentUser ();
				if (user != null && user.UserGuid != Guid.Empty) {
					var mobilePushSubscriptions = await _apiClient.GetUserNotificationCategorySubscriptions (user.UserGuid).ConfigureAwait(false);
					// Only a 404 leaves the local list untouched. With any other status, Data is
					// read and the list is rebuilt, and a NullReferenceException thrown there is
					// swallowed by the first catch.
					if (mobilePushSubscriptions.StatusCode != System.Net.HttpStatusCode.NotFound) {
						//We need to update the local user object
						user.Settings.NotificationSettings.SubscribedNotificationCategoryIds = new ThreadSafeList<long>();
						foreach (var notif in mobilePushSubscriptions.Data.NotificationCategoryIds) {
							user.Settings.NotificationSettings.SubscribedNotificationCategoryIds.Add(notif);
						}
						await _userService.SaveUser (user).ConfigureAwait(false);
	                    // Permission is requested again only when the device already reports iOS
	                    // registration, so this never starts a first-time permission prompt.
	                    if (_notificationRegistrationService.IsDeviceRegisteredForiOSNotifications())
	                    {
		                    _notificationRegistrationService.RequestPermissionForNotifications();
	                    }
					}
				}
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
		}

		/// <summary>
		/// Returns at once when no user is signed in or the Guid is empty. Otherwise it saves the
		/// token locally, sends it to the API with the platform name from the enum's ToString, and
		/// then gives it to Mixpanel.
		/// </summary>
		public async Task UpdateDeviceTokenAsync(string deviceToken, MobilePlatform mobilePlatform = MobilePlatform.iOS)
		{
			var user = await _userService.GetCurrentUser ();
			if (user == null || user.UserGuid == Guid.Empty) return; //user not logged in
			try {
				//Update the device token locally
				if (user.Settings != null && user.Settings.NotificationSettings != null) {
					user.Settings.NotificationSettings.DeviceTokenString = deviceToken;
					await _userService.SaveUser (user);
				}
				var response = await _apiClient.UpdateUserDeviceToken(new UserDeviceToken { UserGuid = user.UserGuid, DeviceToken = deviceToken, MobilePlatform = mobilePlatform.ToString() });
				
				//Set the device token on mixpanel
				_mixPanelService.SetPushDeviceToken(deviceToken);
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
		}


		/// <summary>
		/// Overwrites the whole subscription set with the given ids plus category 1, saves it
		/// locally, then sends the stored list to the API.
		/// </summary>
		public async Task SetUserNotificationSubscriptionsAsync(IEnumerable<long> subscribedNotificationCategoryIds, MobilePlatform mobilePlatform = MobilePlatform.iOS)
		{
			var user = await _userService.GetCurrentUser ();
			if (user == null) return;
			try
			{        
				// For example, input {3,5} becomes {3,5,1}, and input {1,4} stays {1,4} because
				// the Contains check stops a duplicate 1.
				ThreadSafeList<long> notifIds = new ThreadSafeList<long> (subscribedNotificationCategoryIds);
                //Add in the should have category, used for login emails
                if (!notifIds.Contains(LOGGED_IN_NOTIFICATIONCATEGORY_ID)) {
	                notifIds.Add (LOGGED_IN_NOTIFICATIONCATEGORY_ID);
                }
				//Update local user settingss
				if(user.Settings?.NotificationSettings != null)
				{
					user.Settings.NotificationSettings.SubscribedNotificationCategoryIds = notifIds;
					await _userService.SaveUser(user);
				}

				//Update Api
				//Publish general "could not save" error if we cannot save to the API
				var response = await _apiClient.UpdateUserNotificationCategorySubscriptions (new UserNotificationSubscriptions {
					UserGuid = user.UserGuid,
					NotificationCategoryIds = user.Settings.NotificationSettings.SubscribedNotificationCategoryIds

				});

				// A failed API response leaves the local save in place and publishes both a
				// user-facing error and a registration-failed message for listeners.
				if (!response.Success)
				{
					_messenger.Publish (new ErrorRaisedMessage(this, "Notifications", "Unable to update notifications."));
					_messenger.Publish (new FailedToRegisterForNotificationsMessage(this, "Failed to update subscriptions", false));
					return;
				}
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
		}

		/// <summary>
		/// Order matters here. The category-1 removal is made in memory, then pushed to the API,
		/// then the device is deleted, and only after that is the user saved locally. If an API
		/// call throws, the local save is skipped.
		/// </summary>
		public async Task UnsubscribeBecauseLoggingOut()
		{
			try {
				var user = await _userService.GetCurrentUser ();
				if(user == null) return;

				//Remove locally
				if (user?.Settings?.NotificationSettings.SubscribedNotificationCategoryIds != null)
				{
					// Other categories stay subscribed. For example, {1,3,5} becomes {3,5} before
					// it is sent.
					if (user.Settings.NotificationSettings.SubscribedNotificationCategoryIds.Contains(LOGGED_IN_NOTIFICATIONCATEGORY_ID)) {
						user.Settings.NotificationSettings.SubscribedNotificationCategoryIds.Remove (LOGGED_IN_NOTIFICATIONCATEGORY_ID);
					}
				}

	            //Update subscriptions (with the credentials being signed out: a 401 here starts no further log-out)
				await _apiClient.UpdateUserNotificationCategorySubscriptionsNoAuthCheck (new UserNotificationSubscriptions {
					UserGuid = user.UserGuid,
					NotificationCategoryIds = user.Settings.NotificationSettings.SubscribedNotificationCategoryIds

				});

				//Call the API to remove both the UserDevice record and the NotificationSubscription
				await _apiClient.DeleteDevice(user.UserGuid, user?.Settings?.NotificationSettings?.DeviceTokenString);

				await _userService.SaveUser(user);
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
		}
		

		/// <summary>
		/// Re-sends the stored subscriptions for the current user, adding category 1, but only once
		/// a device token has been stored. Afterwards it requests notification permission.
		/// </summary>
		public async Task UpdateDeviceTokenAndSubscriptions()
		{
			try{
				var user = await _userService.GetCurrentUser ();
				if(user == null) return;

				var subs = user.Settings?.NotificationSettings?.SubscribedNotificationCategoryIds;

				// When no list exists, a fresh list containing only category 1 is used for the
				// rest of this call.
				if (subs == null) {
					subs = new ThreadSafeList<long> ();
					subs.Add (LOGGED_IN_NOTIFICATIONCATEGORY_ID);
					await _userService.SaveUser(user);
				}
				// Without a device token nothing is sent and no permission request is made, even
				// if the subscription list was built above.
				if (user.Settings.NotificationSettings.DeviceTokenString != null && subs != null ) {
					if(!subs.Contains(LOGGED_IN_NOTIFICATIONCATEGORY_ID)) {
						subs.Add (LOGGED_IN_NOTIFICATIONCATEGORY_ID);
					}
					await _userService.SaveUser (user);

					//Update the subscriptions on the API
					await _apiClient.UpdateUserNotificationCategorySubscriptions (new UserNotificationSubscriptions {
						UserGuid = user.UserGuid,
						NotificationCategoryIds = subs

					});
					_notificationRegistrationService.RequestPermissionForNotifications ();
				}
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
		}

	    /// <summary>
	    /// Entry point for a received push: it logs every payload field as strings in one analytics
	    /// event, runs the handler for the payload type, then starts the receipt acknowledgement. A
	    /// null payload throws here, before the null check in AcknowledgeReceipt is reached.
	    /// </summary>
	    public void ReceivedRemoteNotification(NotificationPayload payload, bool userInApp)
	    {
		    var message = new AnalyticsEventMessage(this, AnalyticsEvent.Push_Notification_Received);
		    message.EventProperties.Add("message", payload.Message);
		    message.EventProperties.Add("donationId", payload.DonationId.ToString());
		    message.EventProperties.Add("pageShortName", payload.PageShortName);
		    message.EventProperties.Add("cfpageshortname", payload.CrowdfundingPageShortName);
			message.EventProperties.Add("showOwnFundraisingPage", payload.ShowOwnFundraisingPage.ToString());
			message.EventProperties.Add("showOwnCrowdfundingPage", payload.ShowOwnCrowdfundingPage.ToString());
			message.EventProperties.Add("userInApp", userInApp.ToString());
			message.EventProperties.Add("correlationReference", payload.CorrelationReference);
		    message.EventProperties.Add("notificationId", payload.NotificationId.ToString());
		    message.EventProperties.Add("isMixpanelNotification", payload.IsMixPanelNotification.ToString());
		    _messenger.Publish(message);

		    HandlePushNotification (payload, userInApp);

		    //Try and acknowledge receipt
		    AcknowledgeReceipt(payload);
	    }

	    /// <summary>
	    /// A notification id of 0 is treated as "nothing to acknowledge", so no API call is made
	    /// for it.
	    /// </summary>
	    private async Task AcknowledgeReceipt(NotificationPayload payload)
	    {
		    if (payload == null || payload.NotificationId == 0)
		    {
			    return;
		    }
		    try
			{
				await _apiClient.AcknowledgePushNotificationReceipt(payload.NotificationId).ConfigureAwait(false);
			}
			catch (NullReferenceException nre) {
			}
			catch (Exception ex) {
				_messenger.Publish (new SendExceptionToRaygunAndXamarinInsightsMessage (this, ex));
			}
	    }

		/// <summary>
		/// The own-page handlers are async and are called here without awaiting. They show an
		/// activity indicator and hide it in their own finally blocks. Types not listed in the
		/// switch do nothing.
		/// </summary>
		private void HandlePushNotification (NotificationPayload payload, bool userInApp)
		{
			switch (payload.PushNotificationType) {
				case PushNotificationType.FundraisingDonation:
					HandleFundraisingDonationReceivedNotification (payload, userInApp);
					break;
				case PushNotificationType.CrowdfundingDonation:
					HandleCrowdfundingDonationReceivedNotification (payload, userInApp);
					break;
			    case PushNotificationType.Fundraising:
				    HandleFundraisingNotification(payload, userInApp);
				    break;
                case PushNotificationType.Crowdfunding:
                    HandleCrowdfundingNotification(payload, userInApp);
                    break;
                case PushNotificationType.OwnFundraising:
                    HandleOwnFundraisingNotification(payload, userInApp);
                    break;
                case PushNotificationType.OwnCrowdfunding:
                    HandleOwnCrowdfundingNotification(payload, userInApp);
                    break;
                case PushNotificationType.Campaign:
                    HandleCampaignNotification(payload, userInApp);
                    break;
			    case PushNotificationType.Unknown:
				    HandleGeneralNotification(payload, userInApp);
				    break;
			}
		}

        /// <summary>
        /// Builds the campaign path as charity and campaign short names joined by a slash. For
        /// example, "x" and "y" give "x/y".
        /// </summary>
        private void HandleCampaignNotification(NotificationPayload payload, bool userInApp)
        {
            string campaignPageUrl = string.Format("{0}/{1}", payload.CharityShortName, payload.CampaignShortName);

            // When the app is in the foreground, the user confirms before navigating; from the
            // background, the page opens directly.
            if (userInApp)
            {
                Action<bool> viewClicked = showPage =>
                {
                    if (showPage)
                    {
                        ShowCampaignPage(campaignPageUrl, userInApp);
                    }
                    else
                    {
                        // Choosing "Later" hides any activity indicator that may still be showing.
                        _messenger.Publish(new HideActivityIndicator(this));
                    }
                };

                // An empty or whitespace-only payload text falls back to the fixed wording below,
                // and the heading does the same.
                var message = payload.Message;
                if (string.IsNullOrWhiteSpace(message))
                {
                    message = "You've received a notification.";
                }

                var heading = payload.MessageHeading;
                if (string.IsNullOrWhiteSpace(heading))
                {
                    heading = "Support this Campaign";
                }

                IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction>();
                ui.Confirm(message, viewClicked, heading, "View Campaign", "Later");
            }
            else
            {
                ShowCampaignPage(campaignPageUrl, userInApp);
            }
        }

        /// <summary>
        /// Records which campaign was opened and whether the app was in the foreground, then shows
        /// the campaign view on the Feed tab.
        /// </summary>
        private void ShowCampaignPage(string pageShortName, bool userInApp)
        {
            var analyticsEvent = new AnalyticsEventMessage(this,
                AnalyticsEvent.Campaign_Shown_From_Tapping_Push_Notification);
            analyticsEvent.EventProperties.Add("pageShortName", pageShortName);
            analyticsEvent.EventProperties.Add("userInApp", userInApp.ToString());
            _messenger.Publish(analyticsEvent);

            // show campaign
            var request = MvxViewModelRequestFactory.GetCampaignRequest(pageShortName, null, SelectedTab.Feed);
            _viewDispatcher.ShowViewModel(request);
        }

		/// <summary>
		/// Unknown-type notifications open the home screen only when the app was not in the
		/// foreground. In the app, nothing is shown.
		/// </summary>
		private void HandleGeneralNotification (NotificationPayload payload, bool userInApp)
		{
			if (!userInApp) {
				_viewDispatcher.ShowViewModel (MvxViewModelRequestFactory.GetHomeRequest());
			}
		}

        /// <summary>
        /// Finds the user's newest crowdfunding page and then behaves like the other page handlers.
        /// The activity indicator is shown at the start and hidden in finally, whichever path is
        /// taken.
        /// </summary>
        private async Task HandleOwnCrowdfundingNotification(NotificationPayload payload, bool userInApp)
        {
	        try
	        {
		        _messenger.Publish(new ShowActivityIndicator(this));
		        // get user crowdfunding pages
		        string pageShortName = "";
		        var user = await _userService.GetCurrentUser().ConfigureAwait(false);
		        // The local database lookup needs the user's email. Without it the code goes
		        // straight to the network lookup.
		        if (user?.Email != null)
		        {
			        ThreadSafeList<CrowdfundingPage> pages =
				        await _crowdfundingService.GetCrowdfundingPagesFromDBAsync(user.Email).ConfigureAwait(false);
			        if (pages != null && pages.Any())
			        {
				        // The page with the latest CreatedDate wins. For example, of pages A and
				        // B, where B was created later, B's Name is used.
				        pageShortName = pages.OrderByDescending(p => p.CreatedDate).FirstOrDefault()?.Name;
			        }
		        }
		        // An empty name means the database had no usable page, so the network list is
		        // tried with the same newest-first rule.
		        if (string.IsNullOrEmpty(pageShortName))
		        {
			        // db request unsuccessful, try using network only
			        ServiceResponse<ThreadSafeList<CrowdfundingPage>> response = 
				        await _crowdfundingService.GetCrowdfundingPagesAsync().ConfigureAwait(false);
			        if (response != null && response.Success && response.Data != null && response.Data.Any())
			        {
				        pageShortName = response.Data.OrderByDescending(p => p.CreatedDate).FirstOrDefault()?.Name;
			        }
		        }

		        // When neither source gives a page name, nothing is shown and the finally block
		        // only hides the indicator.
		        if (!string.IsNullOrEmpty(pageShortName))
		        {
			        if (userInApp)
			        {
				        Action<bool> viewClicked = showPage =>
				        {
					        if (showPage)
					        {
						        ShowCrowdfundingPage(pageShortName, userInApp);
					        }
					        else
					        {
						        _messenger.Publish(new HideActivityIndicator(this));
					        }
				        };

				        IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction>();

				        var message = payload.Message;
				        if (string.IsNullOrWhiteSpace(message))
				        {
					        message = "You've received a notification.";
				        }

				        var heading = payload.MessageHeading;
				        if (string.IsNullOrWhiteSpace(heading))
				        {
					        heading = "Crowdfunding page";
				        }

				        ui.Confirm(message, viewClicked, heading, "View page", "Later");
			        }
			        else
			        {
				        ShowCrowdfundingPage(pageShortName, userInApp);
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
	        }
	        finally
	        {
		        _messenger.Publish(new HideActivityIndicator(this));
	        }
        }

        /// <summary>
        /// Mirrors HandleOwnCrowdfundingNotification for fundraising pages, but uses PageShortName
        /// and passes donation id "0", so the page opens on the Feed tab.
        /// </summary>
        private async Task HandleOwnFundraisingNotification(NotificationPayload payload, bool userInApp)
        {
	        try
	        {
				
		        _messenger.Publish(new ShowActivityIndicator(this));
		        // get user fundraising pages
		        string pageShortName = "";
		        var user = await _userService.GetCurrentUser().ConfigureAwait(false);
		        // The database lookup runs only when the user has an email. Otherwise, and when it
		        // finds nothing, the network list is used.
		        if (user?.Email != null)
		        {
			        ThreadSafeList<FundraisingPage> pages =
				        await _fundraisingService.GetFundraisingPagesFromDBAsync(user.Email).ConfigureAwait(false);

			        if (pages != null && pages.Any())
			        {
				        pageShortName = pages.OrderByDescending(p => p.CreatedDate).FirstOrDefault()?.PageShortName; 
			        }
		        }

		        if (string.IsNullOrEmpty(pageShortName))
		        {
			        // db request unsuccessful, try using network only
			        ServiceResponse<ThreadSafeList<FundraisingPage>> response = await _fundraisingService.GetFundraisingPagesAsync().ConfigureAwait(false);
			        if (response != null && response.Success && response.Data != null && response.Data.Any())
			        {
				        pageShortName = response.Data.OrderByDescending(p => p.CreatedDate).FirstOrDefault()?.PageShortName; 
			        }
		        }

		        if (!string.IsNullOrEmpty(pageShortName))
		        {
			        if (userInApp)
			        {
				        Action<bool> viewClicked = showPage =>
				        {
							if (showPage)
					        {
						        ShowFundraisingPage(pageShortName, "0", userInApp);
					        }
					        else
					        {
								_messenger.Publish(new HideActivityIndicator(this));
							}
				        };

				        IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction>();

				        var message = payload.Message;
				        if (string.IsNullOrWhiteSpace(message))
				        {
					        message = "You've received a notification.";
				        }

				        var heading = payload.MessageHeading;
				        if (string.IsNullOrWhiteSpace(heading))
				        {
					        heading = "Fundraising page";
				        }

				        ui.Confirm(message, viewClicked, heading, "View page", "Later");      
			        }
			        else
			        {
				        ShowFundraisingPage(pageShortName, "0", userInApp);
		        }
		        }
	        }
	        catch (Exception ex)
	        {
		        _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
	        }
	        finally
	        {
		        _messenger.Publish(new HideActivityIndicator(this));
	        }
        }

        /// <summary>
        /// Donation alerts use fixed dialog text rather than the payload message. The payload's
        /// donation id is passed on so ShowFundraisingPage can pick the Supporters tab.
        /// </summary>
        private void HandleFundraisingDonationReceivedNotification(NotificationPayload payload, bool userInApp)
		{
			if (userInApp) {
				IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction> ();
				Action<bool> viewClicked = showPage => {
					if (showPage) {
						ShowFundraisingPage(payload.PageShortName, payload.DonationId.ToString(), true);
					}
					else
					{
						_messenger.Publish(new HideActivityIndicator(this));
					}
				};
				ui.Confirm ("Your page has received a donation.", viewClicked, "Donation!", "View page", "Later");
			} else {
				ShowFundraisingPage (payload.PageShortName, payload.DonationId.ToString(), false);
			}
	    }

		/// <summary>
		/// From the background, the crowdfunding page opens with donations shown at once and
		/// refreshed. After the in-app dialog, neither flag is set.
		/// </summary>
		private void HandleCrowdfundingDonationReceivedNotification(NotificationPayload payload, bool userInApp)
		{
			if (userInApp) {
				IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction> ();
				Action<bool> viewClicked = showPage => {
					if (showPage) {
						ShowCrowdfundingPage (payload.CrowdfundingPageShortName, true, refreshDonations:false);
					}
					else
					{
						_messenger.Publish(new HideActivityIndicator(this));
					}
				};
				ui.Confirm ("Your page has received a donation.", viewClicked, "Donation!", "View page", "Later");
			} else {
					ShowCrowdfundingPage (payload.CrowdfundingPageShortName, false, showDonationsImmediately: true, refreshDonations:true);
			}
		}

		/// <summary>
		/// Opens the fundraising page named in the payload, with donation id "0", so it always
		/// lands on the Feed tab and feed section.
		/// </summary>
		private void HandleFundraisingNotification(NotificationPayload payload, bool userInApp)
		{
			if (userInApp)
			{
				Action<bool> viewClicked = showPage => {
					if (showPage)
					{
						ShowFundraisingPage(payload.PageShortName, "0", userInApp);
					}
					else
					{
						_messenger.Publish(new HideActivityIndicator(this));
					}
				};

				IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction>();

				var message = payload.Message;
				if (string.IsNullOrWhiteSpace(message))
				{
					message = "You've received a notification.";
				}

				var heading = payload.MessageHeading;
				if (string.IsNullOrWhiteSpace(heading))
				{
					heading = "Fundraising page";
				}

				ui.Confirm(message, viewClicked, heading, "View page", "Later");
			}
			else
			{
				ShowFundraisingPage(payload.PageShortName, "0", userInApp);
			}
		}

        /// <summary>
        /// Same shape as HandleFundraisingNotification, but uses the crowdfunding short name and
        /// the default crowdfunding page options.
        /// </summary>
        private void HandleCrowdfundingNotification(NotificationPayload payload, bool userInApp)
        {
            if (userInApp)
            {
                Action<bool> viewClicked = showPage =>
                {
                    if (showPage)
                    {
                        ShowCrowdfundingPage(payload.CrowdfundingPageShortName, userInApp);
                    }
					else
					{
						_messenger.Publish(new HideActivityIndicator(this));
					}
                };

                IUserInteraction ui = MvvmCross.Platform.Mvx.Resolve<IUserInteraction>();

                var message = payload.Message;
                if (string.IsNullOrWhiteSpace(message))
                {
                    message = "You've received a notification.";
                }

                var heading = payload.MessageHeading;
                if (string.IsNullOrWhiteSpace(heading))
                {
                    heading = "Crowdfunding page";
                }

                ui.Confirm(message, viewClicked, heading, "View page", "Later");
            }
            else
            {
                ShowCrowdfundingPage(payload.CrowdfundingPageShortName, userInApp);
            }
        }

	    /// <summary>
	    /// Logs the fundraising analytics event, then picks the tab and scroll section from the
	    /// donation id. An empty or "0" id gives Feed and TopOfFeedStatements; any other value,
	    /// such as "12345", gives Supporters and TopOfSupportersStatements.
	    /// </summary>
	    private void ShowFundraisingPage(string pageShortName, string donationId, bool userInApp)
	    {
		    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.FRP_Shown_From_Tapping_Push_Notification);
		    analyticsEvent.EventProperties.Add("pageShortName", pageShortName);
		    analyticsEvent.EventProperties.Add("userInApp", userInApp.ToString());
		    _messenger.Publish(analyticsEvent);

			//For the Fundraising page, set the SelectedTab or Section based on whether we're coming from notifications about a donation
		    var tab = !string.IsNullOrEmpty(donationId) && donationId != "0" ? SelectedTab.Supporters : SelectedTab.Feed;
		    var section = !string.IsNullOrEmpty(donationId) && donationId != "0" ? FundraisingPageScrollToSection.TopOfSupportersStatements : FundraisingPageScrollToSection.TopOfFeedStatements;
            
			var request = MvxViewModelRequestFactory.GetFundraisingRequest(pageShortName, section, tab, LoaderOptions.Show, false);
			_viewDispatcher.ShowViewModel(request);
	    }

		/// <summary>
		/// Logs the crowdfunding analytics event and opens the page on the Feed tab. The donation
		/// flags are passed through unchanged and default to false.
		/// </summary>
		private void ShowCrowdfundingPage(string pageShortName, bool userInApp, bool showDonationsImmediately = false, bool refreshDonations = false)
		{
			var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.CFP_Shown_From_Tapping_Push_Notification);
			analyticsEvent.EventProperties.Add("pageShortName", pageShortName);
			analyticsEvent.EventProperties.Add("userInApp", userInApp.ToString());
			_messenger.Publish(analyticsEvent);

			var request = MvxViewModelRequestFactory.GetCrowdfundingRequest(pageShortName, showDonationsImmediately, refreshDonations, SelectedTab.Feed, LoaderOptions.Show, false);
			_viewDispatcher.ShowViewModel(request);
		}

		/// <summary>
		/// True only when more than 7 whole days have passed since the last dismissal and the
		/// device is not yet registered for iOS notifications. For example, a dismissal 8 days ago
		/// gives true, and one 3 days ago gives false.
		/// </summary>
		public async Task<bool> CanPromptSubscribeNotifications()
		{
			var user = await _userService.GetCurrentUser();
			if (user == null)
			{
				return false;
			}
			return (DateTime.UtcNow - user.Settings.NotificationSettings.NotificationPromptDismissalTime).TotalDays > 7 && !_notificationRegistrationService.IsDeviceRegisteredForiOSNotifications();
		}
		/// <summary>
		/// Stores the current UTC time as the dismissal time, which restarts the 7-day wait checked
		/// by CanPromptSubscribeNotifications.
		/// </summary>
		public async Task DismissPromptSubscribeNotifications()
		{ 
			var user = await _userService.GetCurrentUser();
			if (user == null)
			{
				return;
			}
			user.Settings.NotificationSettings.NotificationPromptDismissalTime = DateTime.UtcNow;
			await _userService.SaveUser(user);
		} 

        /// <summary>
        /// Subscribes to every known category id, from the one-day cache or the API. Category 1 is
        /// still added by SetUserNotificationSubscriptionsAsync if the list lacks it.
        /// </summary>
        public async Task SubscribeToAllCategories()
        {
            var notifsCats = await GetAllPushNotificationCategories();
	        var categoryIds = notifsCats.Data.Select(x => x.Id);
            await SetUserNotificationSubscriptionsAsync(categoryIds);
        }

        /// <summary>
        /// Acts only when the user already has a subscription list. It updates the API first and
        /// then saves locally, and it has no try/catch, so errors reach the caller.
        /// </summary>
        public async Task SubscribeToLoginNotificationCategory()
        {
			var user = await _userService.GetCurrentUser ();

			//Update subscriptions
			if (user?.Settings?.NotificationSettings.SubscribedNotificationCategoryIds != null) {
				if (!user.Settings.NotificationSettings.SubscribedNotificationCategoryIds.Contains(LOGGED_IN_NOTIFICATIONCATEGORY_ID))
				{
					user.Settings.NotificationSettings.SubscribedNotificationCategoryIds.Add(LOGGED_IN_NOTIFICATIONCATEGORY_ID);
				}
				
				await _apiClient.UpdateUserNotificationCategorySubscriptions(new UserNotificationSubscriptions {
					UserGuid = user.UserGuid,
					NotificationCategoryIds = user.Settings.NotificationSettings.SubscribedNotificationCategoryIds

				});
				await _userService.SaveUser(user);
			}
		}

		/// <summary>
		/// Returns the cached category list while it is under a day old by local time. For example,
		/// a list saved 20 hours ago is reused, and one saved 25 hours ago is fetched again from
		/// the API.
		/// </summary>
		public async Task<ServiceResponse<IEnumerable<NotificationCategory>>> GetAllPushNotificationCategories()
		{   
			var notifCats = await _storageRepository.GetAsync<NotificationCategoryList>("notificationCategories");
			if (notifCats != null && notifCats.LastUpdated > DateTime.Now.AddDays(-1))
			{
				return new ServiceResponse<IEnumerable<NotificationCategory>>(notifCats.NotificationCategories);
			}
			
			var apiResponse = await _apiClient.GetNotificationCategories();
		    if (apiResponse.Success)
		    {
			    var apiNotifCats = new List<NotificationCategory>(apiResponse.Data);
			    NotificationCategoryList list = new NotificationCategoryList
			    {
				    LastUpdated = DateTime.Now,
				    NotificationCategories = apiNotifCats
			    };
			    // The cache write is started without awaiting, so the fresh list is returned
			    // before storage completes.
			    _storageRepository.SaveAsync("notificationCategories", list);
			    return new ServiceResponse<IEnumerable<NotificationCategory>>(apiNotifCats);
		    }
		    if (!apiResponse.Success)
		    {
			    return new ServiceResponse<IEnumerable<NotificationCategory>>("Get Notification Categories", apiResponse.ErrorText);
		    }
			return null;
	    }

        /// <summary>
        /// Sends the badge reset only for a signed-in user with a non-empty Guid. The API call's
        /// task is not awaited.
        /// </summary>
        public async Task ResetBadgeCount()
        {
	        var user = await _userService.GetCurrentUser();
            if (user != null && user.UserGuid != Guid.Empty)
                _apiClient.ResetBadgeCount(user.UserGuid).ConfigureAwait(false);
        }

		/// <summary>
		/// Cache entry stored under the "notificationCategories" key. LastUpdated uses local time,
		/// matching the freshness check in GetAllPushNotificationCategories.
		/// </summary>
		public class NotificationCategoryList
		{
			public List<NotificationCategory> NotificationCategories { get; set; }
			public DateTime LastUpdated { get; set; }
		}
    }
}
