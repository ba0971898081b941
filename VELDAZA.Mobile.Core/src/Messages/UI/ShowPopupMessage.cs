/*
 * A messenger message carrying display text, null until assigned.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class ShowPopupMessage : MvxMessage
    {
        public ShowPopupMessage(object sender) : base(sender)
        {
        }

        public string Message { get; set; }
    }
}
