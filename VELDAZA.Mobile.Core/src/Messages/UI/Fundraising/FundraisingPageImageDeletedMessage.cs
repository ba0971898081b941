/*
 * A messenger message carrying a page short name set by the constructor and an Image model that is
 * null until assigned.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingPageImageDeletedMessage : MvxMessage
    {
        public FundraisingPageImageDeletedMessage(object sender, string pageShortName) : base(sender)
        {
            PageShortName = pageShortName;
        }

        public string PageShortName { get; set; }
        public Image DeletedImage { get; set; }
    }
}
