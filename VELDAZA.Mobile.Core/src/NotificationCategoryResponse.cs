/*
 * Payload shapes for notification preferences: a list of categories, the category ids a user
 * subscribes to, and a device token registered for a user and platform.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core
{
    public class NotificationCategory
    {
        public long Id { set;  get; }
        public string Name { get; set; }
        public string Subtitle { set;  get; }
    }

	public class NotificationCategoryResponse
	{
        public List<NotificationCategory> NotificationCategories { set; get;} 
	}

    public class UserNotificationSubscriptions
    {
        public Guid UserGuid { set;  get;}
        /// <summary>
        /// The ids are typed as IEnumerable, so a lazy sequence assigned here is evaluated again
        /// each time it is enumerated.
        /// </summary>
        public IEnumerable<long> NotificationCategoryIds { set;  get;}
    }

    public class UserDeviceToken
    {
        public Guid UserGuid { set; get; }
        public string DeviceToken { set; get; }
        public string MobilePlatform { set; get; }
    }
}
