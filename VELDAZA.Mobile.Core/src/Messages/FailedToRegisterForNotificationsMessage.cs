/*
 * A messenger message carrying error text fixed at construction. GoToSettings defaults to true and
 * stays writable.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class FailedToRegisterForNotificationsMessage : MvxMessage
    {
        public string ErrorText { get; private set; }
        public bool GoToSettings { get; set; }

        public FailedToRegisterForNotificationsMessage(object sender, string errorText, bool goToSettings = true) : base(sender)
        {
            ErrorText = errorText;
            GoToSettings = goToSettings;
        }
    }
}
