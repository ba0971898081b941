/*
 * A RefreshDonationsMessage subtype that adds nothing beyond the inherited NewDonationId.
 */
namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class RefreshNewDonationOnFundraisingPageViewMessage : RefreshDonationsMessage
    {
        public RefreshNewDonationOnFundraisingPageViewMessage(object sender) : base(sender)
        {
        }
    }
}
