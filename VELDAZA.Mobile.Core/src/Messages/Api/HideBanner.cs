/*
 * A payload-free messenger message that carries only its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    public class HideBanner : MvxMessage
    {
        public HideBanner(object sender) : base(sender)
        {
        }
    }
}
