/*
 * A payload-free messenger message; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class FundraisingPagesFromCacheMessage : MvxMessage
    {
        public FundraisingPagesFromCacheMessage(object sender) : base(sender)
        {
        }
    }
}
