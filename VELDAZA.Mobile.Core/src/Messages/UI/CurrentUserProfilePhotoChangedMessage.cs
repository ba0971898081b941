using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    /// <summary>
    /// A messenger message carrying raw image bytes, null until assigned.
    /// </summary>
    public class CurrentUserProfilePhotoChangedMessage : MvxMessage
    {
        public CurrentUserProfilePhotoChangedMessage(object sender) : base(sender)
        {
        }

        public byte[] Image { get; set; }
    }
}
