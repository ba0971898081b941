using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    /// <summary>
    /// A messenger message holding a title and error text that are fixed at construction.
    /// </summary>
    public class ErrorRaisedMessage : MvxMessage
    {
        public string Title { get; private set; }
        public string ErrorMessage { get; private set; }

        public ErrorRaisedMessage(object sender, string title, string errorMessage) : base(sender)
        {
            Title = title;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Fills both the title and the text from the default Strings resources.
        /// </summary>
        public ErrorRaisedMessage(object sender) : this(sender,Strings.DefaultErrorMessageTitle,Strings.DefaultErrorMessageText)
        {
        }
    }
}
