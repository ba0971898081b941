/*
 * Builds a NotificationPayload from a notification Bundle. Text fields are copied as strings,
 * while ids and flags are parsed with fallbacks, so missing or malformed data gives defaults
 * instead of throwing.
 */
using Android.OS;
using VELDAZA.Mobile.Core.Models.Domain;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Reads a push notification's data (the extras of the intent a tapped notification opens)
    /// into a NotificationPayload. Push data arrives as strings.
    /// </summary>
    public static class NotificationHelper
    {
        public static NotificationPayload GetNotificationPayload(Bundle extras)
        {
            int donationId, notificationId;
            // A missing or non-numeric value leaves the id at 0. For example, "abc" gives 0 and
            // "42" gives 42.
            int.TryParse(Value(extras, "donationId"), out donationId);
            int.TryParse(Value(extras, "notificationId"), out notificationId);

            return new NotificationPayload(donationId,
                Value(extras, "pageShortName"),
                Value(extras, "message"),
                Value(extras, "cfpageshortname"),
                Value(extras, "charityShortName"),
                Value(extras, "campaignShortName"),
                Value(extras, "messageHeading"),
                Flag(extras, "showOwnFundraisingPage"),
                Flag(extras, "showOwnCrowdfundingPage"),
                extras.ContainsKey("mp_message"))
            {
                CorrelationReference = Value(extras, "correlationReference"),
                NotificationId = notificationId
            };
        }

        private static string Value(Bundle extras, string key)
        {
            // ToString covers values stored as something other than a string; a missing key gives
            // null.
            return extras.Get(key)?.ToString();
        }

        private static bool Flag(Bundle extras, string key)
        {
            bool value;
            // Only text that bool.TryParse accepts as true, such as "true" or "True", gives true;
            // a missing value, "1" or "yes" gives false.
            return bool.TryParse(Value(extras, key), out value) && value;
        }
    }
}
