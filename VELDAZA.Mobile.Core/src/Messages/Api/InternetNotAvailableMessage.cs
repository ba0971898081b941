/*
 * A messenger message with a mutable Cancelled flag that starts as false.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    public class InternetNotAvailableMessage : MvxMessage
    {
        public InternetNotAvailableMessage(object sender) : base(sender)
        {
        }

        public bool Cancelled { get; set; }
    }
}
