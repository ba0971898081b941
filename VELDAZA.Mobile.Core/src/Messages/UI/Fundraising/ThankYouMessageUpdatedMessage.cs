/*
 * A messenger message carrying updated message text, null until assigned.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class ThankYouMessageUpdatedMessage : MvxMessage
    {
        public ThankYouMessageUpdatedMessage(object sender) : base(sender)
        {
        }

        public string UpdatedMessage { get; set; }
    }
}
