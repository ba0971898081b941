/*
 * A messenger message whose text falls back to a fixed sentence about connectivity unless the
 * caller passes one.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class NoNetworkErrorMessage : MvxMessage
    {
        public string Message { get; set; }

        public NoNetworkErrorMessage(object sender, string message = "Please make sure you're connected before trying again.") : base(sender)
        {
            Message = message;
        }
    }
}
