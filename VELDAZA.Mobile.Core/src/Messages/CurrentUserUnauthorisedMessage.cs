/*
 * A payload-free messenger message; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class CurrentUserUnauthorisedMessage : MvxMessage
    {
        public CurrentUserUnauthorisedMessage(object sender) : base(sender)
        {
        }
    }
}
