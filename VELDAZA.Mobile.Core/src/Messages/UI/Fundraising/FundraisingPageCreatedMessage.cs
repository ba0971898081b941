/*
 * A payload-free messenger message; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI.Fundraising
{
    public class FundraisingPageCreatedMessage : MvxMessage
    {
        public FundraisingPageCreatedMessage(object sender) : base(sender)
        {
        }
    }
}
