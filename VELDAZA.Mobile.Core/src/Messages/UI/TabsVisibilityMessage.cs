/*
 * A messenger message with an IsHidden flag that defaults to false.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class TabsVisibilityMessage : MvxMessage
    {
        public TabsVisibilityMessage(object sender) : base(sender)
        {
        }

        public bool IsHidden { get; set; }
    }
}
