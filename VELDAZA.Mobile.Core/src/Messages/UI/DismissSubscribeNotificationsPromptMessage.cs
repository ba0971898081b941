/*
 * A messenger message carrying a subscription-prompt outcome.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class DismissSubscribeNotificationsPromptMessage : MvxMessage
    {
        /// <summary>
        /// Error and Subscribed are aliases equal to Failed and Success, so comparisons cannot tell
        /// them apart. An unset Result reads as Success.
        /// </summary>
        public enum NotificationsSubcriptionResult
        {
            Success,
            Failed,
            Cancelled,
            Error = Failed,
            Subscribed = Success
        }
        public NotificationsSubcriptionResult Result { get; set; }

        public DismissSubscribeNotificationsPromptMessage(object sender) : base(sender)
        {
        }
    }
}
