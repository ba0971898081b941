/*
 * A payload-free messenger message that carries only its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingUpdatePostedMessage : MvxMessage
    {
        public FundraisingUpdatePostedMessage(object sender) : base(sender)
        {
        }
    }
}
