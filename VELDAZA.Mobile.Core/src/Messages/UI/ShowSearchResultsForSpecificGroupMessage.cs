/*
 * A messenger message carrying a group name as a string, null until assigned.
 */
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class ShowSearchResultsForSpecificGroupMessage : MvxMessage
    {
        public ShowSearchResultsForSpecificGroupMessage(object sender) : base(sender)
        {
        }

        public string Group { get; set; }
    }
}
