/*
 * A messenger message with no payload; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    public class HideActivityIndicator : MvxMessage
    {
        public HideActivityIndicator(object sender) : base(sender)
        {
        }
    }
}
