using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    /// <summary>
    /// A RefreshDonationsMessage subtype that adds nothing and inherits NewDonationId.
    /// </summary>
    public class CampaignDonationCompletedMessage : RefreshDonationsMessage
    {
        public CampaignDonationCompletedMessage(object sender) : base(sender)
        {
        }
    }
}
