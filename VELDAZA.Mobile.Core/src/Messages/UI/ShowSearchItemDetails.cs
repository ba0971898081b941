/*
 * A plain data holder describing a search item, not a messenger message.
 */
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class ShowSearchItemDetails
    {
        public string Id { get; set; }

        public string Link { get; set; }

        public SearchGroupType ItemType { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// Starts with empty strings and the Other group, so nothing reads null.
        /// </summary>
        public ShowSearchItemDetails()
        {
            Id = "";
            Link = "";
            ItemType = SearchGroupType.Other;
            ImageUrl = "";
        }

        /// <summary>
        /// Copies the search result's fields as they are, so null values pass through, and a null
        /// item throws.
        /// </summary>
        public ShowSearchItemDetails(AndroidSearchResult item)
        {
            Id = item.Id;
            Link = item.PageLinkName;
            ItemType = item.SearchGroupType;
            ImageUrl = item.ImageUrl;
        }
    }
}
