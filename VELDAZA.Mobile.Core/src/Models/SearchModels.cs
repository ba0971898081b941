/*
 * Models search output: single results, and typed groups with a title and a total from which the
 * count not held in Results is derived.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models
{
    public class SearchResultItem
    {
        public SearchResultItem()
        {}
        public SearchResultItem(int id, string name, string description, string location, string imageUrl, string pageLinkName, string imageProtocol = "http:")
        {
            Id = id;
            Name = name;
            Description = description;
            Location = location;
            Image = imageUrl.StartsWith("//")?imageProtocol+imageUrl:imageUrl;
            PageLinkName = pageLinkName;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Location { get; set; }
        public string PageLinkName { get; set; }
    }

    public class SearchResultsGroup
    {
        public string Title { get; set;}
        public string Id { get; set;}
        public int Total { get; set;}
        /// <summary>
        /// Total minus the results held, e.g. Total 25 with 10 results gives 15; it throws if
        /// Results is set to null.
        /// </summary>
        public int Remaining { get { return Total - Results.Count; } }
        public SearchGroupType GroupType { get; set; }
        public List<SearchResultItem> Results { get; set; }
        public SearchResultsGroup()
        {
            Results = new List<SearchResultItem>();            
        }
    }
}
