/*
 * A RefreshDonationsMessage subtype that adds no members of its own.
 */
namespace VELDAZA.Mobile.Core.Messages.UI.Charity
{
    public class RefreshCharityProfileDonationsMessage : RefreshDonationsMessage
    {
        public RefreshCharityProfileDonationsMessage(object sender) : base(sender)
        {
        }
    }
}
