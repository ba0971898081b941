/*
 * A messenger message carrying a page short name supplied to the constructor and writable
 * afterwards.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class GalleryDismissedMessage : MvxMessage
    {
        public GalleryDismissedMessage(object sender, string pageShortName) : base(sender)
        {
            PageShortName = pageShortName;
        }

        public string PageShortName { get; set; }
    }
}
