/*
 * A messenger message with an ImageRemoved flag, which is false unless the constructor is told
 * otherwise.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class ProfileUpdatedMessage : MvxMessage
    {
        public bool ImageRemoved { get; set; }

        public ProfileUpdatedMessage(object sender, bool imageRemoved = false) : base(sender)
        {
            ImageRemoved = imageRemoved;
        }
    }
}
