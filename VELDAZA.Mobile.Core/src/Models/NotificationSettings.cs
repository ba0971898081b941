using System;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using System.Linq;

namespace VELDAZA.Mobile.Core.Models
{
    /// <summary>
    /// Device token and subscription preferences for push notifications. The legacy members are
    /// kept so older saved settings still load.
    /// </summary>
    public class NotificationSettings
    {
        private readonly object _lock = new object();
        private string _deviceTokenString;

        /// <summary>
        /// Created in the constructor, so it is never null unless the setter assigns null.
        /// </summary>
        private ThreadSafeDictionary<NotificationCategoryEnum, bool>
            _notificationSubscriptionsSettings;

        private Dictionary<NotificationCategoryEnum, bool> _notificationSubscriptions;

        public NotificationSettings()
        {
            _notificationSubscriptionsSettings = new ThreadSafeDictionary<NotificationCategoryEnum, bool>();
        }

        /// <summary>
        /// This is not initialised and stays null until it is assigned.
        /// </summary>
        public ThreadSafeList<long> SubscribedNotificationCategoryIds { get; set; }

        /// <summary>
        ///     An internal object that stores the JsonArray returned from the Azure Services (notification device token).
        ///     After the first time the DeviceTokenString property is called, this object is cleared
        ///     Note: The object returned from Azure Services is corrupted somewhere and will not serialize
        ///     or equate to null. Therefore, we read this once (to convert it to a string) e.g. get the value
        ///     then store it as a string and clear the JArray object.
        /// </summary>
        public string DeviceTokenString
        {
            get
            {
                // An empty DeviceToken skips the conversion, so resetting it to "" below means the
                // conversion runs only once per token.
                if (DeviceToken != null && !string.IsNullOrEmpty(DeviceToken.ToString()))
                {
                    lock (_lock)
                    {
                        // A token whose text starts with "[" becomes an empty string instead of
                        // being stored.
                        _deviceTokenString = DeviceToken.ToString().StartsWith("[") ? "" : DeviceToken.ToString();
                        // If a non-empty DeviceToken is assigned later, the next read overwrites
                        // any value set through DeviceTokenString.
                        DeviceToken = "";
                    }
                }

                return _deviceTokenString;
            }
            set { _deviceTokenString = value; }
        }

        public bool NeedsToResubscribeWhenLoggingIn { get; set; }
        public bool UserHasBeenAskedPermission { get; set; }

        [Obsolete("This setting is corrupted with JArray types. Do not use. Use DeviceTokenString instead.")]
        public object DeviceToken { get; set; }

        /// <summary>
        /// Half corrupts so will need to fix these deserialized properties. Otherwise we lose prefs!
        /// </summary>
        [Obsolete("Deprecated. Please use SubscribedNotificationCategoryIds")]
        public ThreadSafeDictionary<NotificationCategoryEnum, bool> NotificationSubscriptionsSettings
        {
            get
            {
                // Once the legacy dictionary is cleared, Any() is false and later reads return the
                // stored dictionary directly.
                if (_notificationSubscriptions != null && _notificationSubscriptions.Any())
                {
                  lock (_lock)
                  {
                     // Iterate a copy so the legacy dictionary can be changed and cleared without
                     // breaking the enumerator.
                     foreach (var kv in _notificationSubscriptions.ToDictionary(kv => kv.Key, kv => kv.Value))
                     {
                         if (_notificationSubscriptionsSettings.ContainsKey(kv.Key))
                         {
                             _notificationSubscriptionsSettings[kv.Key] = kv.Value;
                         }
                         else
                         {
                             // Legacy keys not yet in the thread-safe dictionary are copied
                             // across.
                             _notificationSubscriptionsSettings.Add(kv.Key, kv.Value);
                         }
                     }
                     // Clearing the legacy dictionary stops the merge from repeating.
                     _notificationSubscriptions.Clear();
                  }
                }
                return _notificationSubscriptionsSettings;
            }
            set { _notificationSubscriptionsSettings = value; }
        }

        /// <summary>
        /// Old dictionary settings, does not copy how it is now thread-safe on serializing
        /// </summary>
        [Obsolete("Not thread safe, use NotificationSubscriptionsSettings")]
        public Dictionary<NotificationCategoryEnum, bool> NotificationSubscriptions
        {
            get { return _notificationSubscriptions; }
            set { _notificationSubscriptions = value; }
        }

        public DateTime NotificationPromptDismissalTime { get; set; }
        public int NotificationPromptFeedCardDisplayedCount { get; set; }
    }
}
