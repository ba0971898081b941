/*
 * A messenger message carrying a query string and a list of grouped results, both null until
 * assigned.
 */
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Models;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
    public class SearchMessage : MvxMessage
    {
        public SearchMessage(object sender) : base(sender)
        {
        }

        public List<SearchResultsGroup> SearchResults { get; set; }

        public string Query { get; set; }
    }
}
