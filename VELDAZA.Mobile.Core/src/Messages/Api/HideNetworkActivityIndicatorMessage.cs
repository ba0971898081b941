/*
 * A payload-free messenger message; subscribers react to the type alone.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    public class HideNetworkActivityIndicatorMessage : MvxMessage
    {
        public HideNetworkActivityIndicatorMessage(object sender) : base(sender)
        {
        }
    }
}
