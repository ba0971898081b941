using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    /// <summary>
    /// A payload-free messenger message that carries only its sender.
    /// </summary>
    public class ShowNetworkActivityIndicatorMessage : MvxMessage
    {
        public ShowNetworkActivityIndicatorMessage(object sender) : base(sender)
        {
        }
    }
}
