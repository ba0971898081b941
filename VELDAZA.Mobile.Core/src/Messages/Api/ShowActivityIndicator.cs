using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    /// <summary>
    /// A messenger message whose Message text starts as "Loading details" and can be replaced.
    /// </summary>
    public class ShowActivityIndicator : MvxMessage
    {
        public ShowActivityIndicator(object sender) : base(sender)
        {
            Message = "Loading details";
        }

        public string Message { get; set; }
    }
}
