/*
 * Messenger payload sent when a detail edit ends, telling whether anything changed and giving the
 * new text.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    public class EditDetailFinishedMessage : MvxMessage
    {
        public EditDetailFinishedMessage(object sender) : base(sender)
        {
        }

        public bool Edited { get; set; }

        public string NewValue { get; set; }
    }
}
