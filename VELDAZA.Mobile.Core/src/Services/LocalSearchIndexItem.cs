/*
 * Holds one local search entry: display fields, keywords and the index domain it belongs to.
 */
using System;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Services
{
	public class LocalSearchIndexItem
	{
		public LocalSearchIndexItem()
		{
            // Keywords starts as an empty list, and IndexDomain starts as the default domain until
            // it is reassigned.
            Keywords= new ThreadSafeList<string>();
            IndexDomain = LocalSearchIndexDomains.Default;
		}
        public string Id { get; set; }
        public string ContentType { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ThumbnailImageUrl { get; set; }
        public ThreadSafeList<string> Keywords { get; set; }
        public string IndexDomain { get; set; }

        /// <summary>
        /// Null means the content has no known creation date.
        /// </summary>
        public DateTime? ContentCreationDate { get; set; }
    }

}
