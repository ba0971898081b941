/*
 * A payload-free messenger message that carries only its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class FinishedForgotPasswordMessage : MvxMessage
    {
        public FinishedForgotPasswordMessage(object sender) : base(sender)
        {
        }
    }
}
