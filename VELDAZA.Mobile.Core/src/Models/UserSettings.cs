/*
 * Holds per-user settings; the constructor creates NotificationSettings so it is not null on a new
 * instance, and both dates stay DateTime.MinValue until set.
 */
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class UserSettings
    {
        public UserSettings()
        {
            NotificationSettings = new NotificationSettings();
        }

        public NotificationSettings NotificationSettings { get; set; }

        public DateTime ConnectToFacebookPromptDismissalTime { get; set; }

        public DateTime NextWebsiteSingleUseSignOnTokenRequestDate { get; set; }
    }
}
