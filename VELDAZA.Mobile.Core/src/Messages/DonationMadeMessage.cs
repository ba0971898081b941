/*
 * A messenger message carrying a donation id that is set once by the constructor and exposed
 * read-only.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class DonationMadeMessage: MvxMessage
    {
        private readonly int _donationId;

        public int DonationId
        {
            get
            {
                return _donationId;
            }
        }

        public DonationMadeMessage(object sender, int donationId) : base(sender)
        {
            _donationId = donationId;
        }
    }
}
