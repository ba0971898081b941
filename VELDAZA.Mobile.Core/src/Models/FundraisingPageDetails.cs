/*
 * Holds the full data of a fundraising page: its charity, text, owner, money totals, images,
 * dates, status and teams. PageUri builds the page's web address from Domain and PageShortName on
 * first read and caches it in a private field, and Completed reports whether the status is
 * Completed.
 */
using System;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models
{
	public class FundraisingPageDetails
	{
	    /// <summary>
	    /// Cache for PageUri; stays null until the first read.
	    /// </summary>
	    private Uri pageUri;

	    public Charity Charity { get; set; }

		public string PageSummary { get; set; }
        public string PageSummaryWhat { get; set; }

        public string PageSummaryWhy { get; set; } 

        public string Domain { get; set; }

        public string PageShortName { get; set; }

        public long PageId { get; set; }

        public long ConsumerId { get; set; }

        public string Story { get; set; } 

        public string Title { get; set; } 

        public string SmsCode { get; set; } 

        public string Owner { get; set; }

        public RememberedPersonSummary RememberedPersonSummary { get; set; }

        public string Attribution { get; set; }

		public decimal FundraisingTarget { get; set; }
		public decimal TotalRaisedOnline { get; set; }
		public decimal TotalRaisedOffline { get; set; }
		public decimal TotalRaisedPercentageOfFundraisingTarget { get; set; } 
        
        public decimal GrandTotalRaisedExcludingGiftAid { get; set; }
		
        public string CurrencySymbol { get; set; }

		public string CurrencyCode { get; set; } 

        public Image Image { get; set; } 

        public Media Media { get; set; }

        public string EventName { get; set; }

        public DateTime EventDate { get; set; }

        public bool ShowEventDate { get; set; }

        public bool ShowExpiryDate { get; set; }

        public DateTime ExpiryDate { get; set; }

        public FundraisingPageStatus Status { get; set; }

        public List<FundraisingTeam> Teams { get; set; }

        public ProfileImageUrl OwnerProfileImageUrls { get; set; }

        /// <summary>
        /// Holds the owner's picture URLs in two fixed sizes; Donation's image list uses a
        /// different ProfileImageUrl type with Key and Value.
        /// </summary>
        public class ProfileImageUrl
        {
            public string OriginalSize { get; set; }

            public string Size150x150Face { get; set; }
        }

        /// <summary>
        /// Domain must be set before the first read, as UriBuilder throws on null; a Domain with no
        /// scheme is treated as http with path "/", so PageShortName "my-page" gives path
        /// "/my-page". The short name is appended with no separator, and once cached the address no
        /// longer follows changes to Domain or PageShortName.
        /// </summary>
        public Uri PageUri
        {
            get
            {
                if (pageUri == null)
                {
                    var builder = new UriBuilder(this.Domain);
                    builder.Path += this.PageShortName;
                    pageUri = builder.Uri;
                }
                return pageUri;
            }
        }

	    public bool Completed
	    {
            get
            {
                return this.Status == FundraisingPageStatus.Completed;
            }
	    }
	}
}
