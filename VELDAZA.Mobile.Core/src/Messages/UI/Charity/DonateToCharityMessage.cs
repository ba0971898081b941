/*
 * A messenger message carrying a DonationPromptModel, null until assigned.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Charity
{
    public class DonateToCharityMessage : MvxMessage
    {
        public DonateToCharityMessage(object sender) : base(sender)
        {
        }

        public DonationPromptModel Prompt { get; set; }
    }
}
