/*
 * A messenger message with a ResultsReturned flag that defaults to false.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class SearchCompletedMessage : MvxMessage
    {
        public SearchCompletedMessage(object sender) : base(sender)
        {
        }

        public bool ResultsReturned { get; set; }
    }
}
