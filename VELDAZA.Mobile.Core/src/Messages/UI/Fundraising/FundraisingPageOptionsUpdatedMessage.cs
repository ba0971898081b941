/*
 * A messenger message carrying a page short name, a deletion flag and optional new expiry and
 * offline-amount values. The nullable values stay null unless assigned.
 */
using System;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingPageOptionsUpdatedMessage : MvxMessage
    {
        public FundraisingPageOptionsUpdatedMessage(object sender) : base(sender)
        {
        }

        public string PageShortName { get; set; }
        public bool PageDeleted { get; set; }
        public DateTime? UpdatedExpiryDate { get; set; }
        public decimal? UpdatedAmountRasiedOffline { get; set; }
    }
}
