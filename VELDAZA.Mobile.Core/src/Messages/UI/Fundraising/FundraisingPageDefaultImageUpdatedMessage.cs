/*
 * A messenger message carrying a page short name set by the constructor. DefaultImage stays null
 * until assigned.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingPageDefaultImageUpdatedMessage : MvxMessage
    {
        public FundraisingPageDefaultImageUpdatedMessage(object sender, string pageShortName) : base(sender)
        {
            PageShortName = pageShortName;
        }

        public string PageShortName { get; set; }
        public string DefaultImage { get; set; }
    }
}
