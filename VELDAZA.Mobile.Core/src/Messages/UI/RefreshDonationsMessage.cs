/*
 * The base type for several donation-refresh messages. NewDonationId reads 0 until it is assigned.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class RefreshDonationsMessage : MvxMessage
    {
        public int NewDonationId { get; set; }

        public RefreshDonationsMessage(object sender) : base(sender)
        {
        }
    }
}
