/*
 * A messenger message with a FromButton flag that defaults to false.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class FundraisingPageSelectedMessage : MvxMessage
    {
        public FundraisingPageSelectedMessage(object sender) : base(sender)
        {
        }

        public bool FromButton { get; set; }
    }
}
