using System;

using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
	/// <summary>
	/// Search completed event arguments.
	/// </summary>
	public class SearchCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// Whether the search completed successfully or not.
		/// </summary>
		public bool Successful { get; set; }

		/// <summary>
		/// Whether the search returned results or not.
		/// </summary>
		public bool ResultsFound { get; set; }
	}

	/// <summary>
	/// Android search result data binding model for ListItemTemplateSelector.
	/// </summary>
	public class AndroidSearchResult
	{
		#region Properties
		/// <summary>
		/// Identifier for content item.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The image URL to the image for the search result.
		/// </summary>
		public string ImageUrl { get; set; }

		/// <summary>
		/// The title to display for the search result cell.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Address to location.
		/// </summary>
		public string Location { get; set; }

		/// <summary>
		/// Description of search result.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Page link name to build URI on click.
		/// </summary>
		/// <value>The name of the page link.</value>
		public string PageLinkName { get; set; }

		/// <summary>
		/// Whether the search result is a section header or not.
		/// </summary>
		public bool IsSectionHeader { get; set; }

		/// <summary>
		/// The type of search group that this specific result falls under.
		/// </summary>
		public SearchGroupType SearchGroupType { get; set; }
		#endregion
		#region Constructor
		/// <summary>
		/// Android search result cell constructor - HEADER
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="searchGroupType">Search group type.</param>
		public AndroidSearchResult(string title, SearchGroupType searchGroupType)
		{
			Title = title;

			// This flag is the only thing marking a row as a header rather than a result. Id,
			// ImageUrl, Location, Description and PageLinkName are left null here, so code reading
			// header rows should rely on Title and SearchGroupType alone.
			IsSectionHeader = true;

			// Headers carry the same group type as the results under them, so a header and its
			// rows can be matched by SearchGroupType.
			SearchGroupType = searchGroupType;
		}

		/// <summary>
		/// Android search result cell constructor.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="imageUrl">Image URL.</param>
		/// <param name="title">Title.</param>
		/// <param name="location">Location.</param>
		/// <param name="description">Description.</param>
		/// <param name="pageLinkName">Page link name.</param>
		/// <param name="searchGroupType">Search group type.</param>
		public AndroidSearchResult (string id, string title, string imageUrl, string location, string description, string pageLinkName, SearchGroupType searchGroupType)
		{
			// Title comes before imageUrl in this signature, so callers must pass them in that
			// order. Both are strings, so a swap still compiles and would only show up as the
			// wrong text and image in the cell.
			Id = id;
			Title = title;
			ImageUrl = imageUrl;
			Location = location;
			Description = description;
			PageLinkName = pageLinkName;
			SearchGroupType = searchGroupType;
			// Set explicitly so every result row is clearly distinct from a header, even though
			// false is already the default.
			IsSectionHeader = false;
		}

		#endregion
	}
}
