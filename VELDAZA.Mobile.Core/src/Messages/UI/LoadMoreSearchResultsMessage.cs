using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    /// <summary>
    /// Requests the next page of search results; no data.
    /// </summary>
    public class LoadMoreSearchResultsMessage : MvxMessage
    {
        public LoadMoreSearchResultsMessage(object sender) : base(sender)
        {
        }
    }
}
