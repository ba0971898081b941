/*
 * One titled group of search results with its count; the result list starts empty so callers can
 * add to it without a null check.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class GroupedResult
    {
        public GroupedResult()
        {
            Results = new List<SearchResult>();
        }

        public string Title { get; set; }

        public int Count { get; set; }

        public List<SearchResult> Results { get; set; }

        public string Specific { get; set; }
    }
}
