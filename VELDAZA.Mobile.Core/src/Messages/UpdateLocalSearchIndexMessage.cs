/*
 * A payload-free messenger message; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class UpdateLocalSearchIndexMessage : MvxMessage
    {
        public UpdateLocalSearchIndexMessage(object sender) : base(sender)
        {
        }
    }
}
