 /*
  * Manages push notifications for the signed-in user: the device token and category subscriptions
  * sent to the server, the prompt that asks the user to subscribe, incoming notifications and the
  * badge count. Every member is asynchronous except ReceivedRemoteNotification, which is told
  * whether the user was inside the app when the notification arrived.
  */
 using System.Collections.Generic;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface IPushNotificationsService
 	{
	    /// <summary>
	    /// mobilePlatform defaults to iOS here and in UpdateDeviceTokenAsync, so callers on any
	    /// other platform must pass it explicitly.
	    /// </summary>
	    System.Threading.Tasks.Task SetUserNotificationSubscriptionsAsync(System.Collections.Generic.IEnumerable<long> subscriptions, VELDAZA.Mobile.Core.Models.MobilePlatform mobilePlatform = VELDAZA.Mobile.Core.Models.MobilePlatform.iOS);
 
	    System.Threading.Tasks.Task UpdateDeviceTokenAsync(string deviceToken, VELDAZA.Mobile.Core.Models.MobilePlatform mobilePlatform = VELDAZA.Mobile.Core.Models.MobilePlatform.iOS);
 
	    System.Threading.Tasks.Task UpdateDeviceTokenAndSubscriptions();
 
	    void ReceivedRemoteNotification(VELDAZA.Mobile.Core.Models.Domain.NotificationPayload payload, bool userInApp);
 
	    System.Threading.Tasks.Task UnsubscribeBecauseLoggingOut();
 
	    System.Threading.Tasks.Task<bool> CanPromptSubscribeNotifications();
 
	    System.Threading.Tasks.Task DismissPromptSubscribeNotifications();
 
	    System.Threading.Tasks.Task SubscribeToAllCategories();
 
	    System.Threading.Tasks.Task SubscribeToLoginNotificationCategory();
 
	    System.Threading.Tasks.Task<VELDAZA.Mobile.Core.Models.Responses.ServiceResponse<System.Collections.Generic.IEnumerable<NotificationCategory>>> GetAllPushNotificationCategories();
 
	    System.Threading.Tasks.Task TrySyncronizeFromServer();
 
	    System.Threading.Tasks.Task ResetBadgeCount();
	}
 }
