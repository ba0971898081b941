using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    /// <summary>
    /// A RefreshDonationsMessage subtype that adds nothing beyond the inherited NewDonationId.
    /// </summary>
    public class CrowdFundingDonationCompletedMessage : RefreshDonationsMessage
    {
        public CrowdFundingDonationCompletedMessage(object sender) : base(sender)
        {
        }
    }
}
