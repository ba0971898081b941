/*
 * A messenger message carrying a page short name and a deletion flag that defaults to false.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingPageUpdatedMessage : MvxMessage
    {
        public FundraisingPageUpdatedMessage(object sender) : base(sender)
        {
        }

        public string PageShortName { get; set; }
        public bool PageDeleted { get; set; }
    }
}
