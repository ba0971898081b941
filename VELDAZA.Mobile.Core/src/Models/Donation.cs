/*
 * Models a donation with its amounts, currencies, donor and page details, plus a paged list of
 * donations. A computed property picks the page owner's face-sized profile picture, and Source is
 * mapped through a custom enum converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Models
{
	public class DonationList
	{
		public List<Donation> Donations { get; set; }

		public Pagination Pagination { get; set; }
	}

	public class Donation
	{
		public decimal? Amount { get; set; }

		public DateTime DonationDate { get; set; }

		public string DonorDisplayName { get; set; } 

		public string Message { get; set; }

		public decimal? EstimatedTaxReclaim { get; set; }

		public string CurrencyCode { get; set; } 

		public string PageShortName { get; set; }

		public decimal? DonorLocalAmount { get; set; }

		public string DonorLocalCurrencyCode { get; set; }

		public string Image { get; set; }

		public int Id { get; set; }

		public string ImageUrl { get; set; } 

		public int? CharityId { get; set; }

		public string CharityName { get; set; } 

		public string PageOwnerName { get; set; } 

		public string PageTitle { get; set; } 

        public long PageId { get; set; }

		public string LogoAbsoluteUrl { get; set; } 

		public List<ProfileImageUrl> OwnerProfileImageUrls { get; set; }

		/// <summary>
		/// Returns the Value of the first entry whose Key is exactly "Size150x150Face", or null
		/// when the list is null or has no such entry.
		/// </summary>
		public string PrimaryProfileImageUrl
		{
			get
			{
                if (OwnerProfileImageUrls == null)
                    return null;
				var firstOrDefault = OwnerProfileImageUrls.FirstOrDefault(pic => pic.Key == "Size150x150Face");

			    return firstOrDefault != null ? firstOrDefault.Value : null;
			}
		}

        /// <summary>
        /// Source is read and written through the converter named here instead of the serializer's
        /// default enum handling.
        /// </summary>
        [JsonConverter(typeof(Converters.StringEnumWithDefaultValueConverter))]
		public DonationSource Source { get; set; }

		public AmountWithCurrency AmountWithCurrency { get; set; }
		public AmountWithCurrency GiftAidWithCurrency { get; set; }
	}
}
