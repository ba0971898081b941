using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
    /// <summary>
    /// A payload-free messenger message; the type alone signals subscribers.
    /// </summary>
    public class SuccessfullySignedUpMessage : MvxMessage
    {
        public SuccessfullySignedUpMessage(object sender) : base(sender)
        {
        }
    }
}
