/*
 * A search reply: the query, limit, total, suggestions and results grouped by title. Grouped
 * results start as an empty list, while Suggestions stays null until set.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class SearchResults
    {
        public SearchResults()
        {
            GroupedResults = new List<GroupedResult>();
        }

        public List<GroupedResult> GroupedResults { get; set; }

        public string SpecificIndex { get; set; }

        public string Query { get; set; }

        public int Limit { get; set; }

        public int Total { get; set; }

        public List<object> Suggestions { get; set; }
    }
}
