/*
 * Sorts incoming links into a DeepLinkType by host pattern and path shape, then extracts the page
 * short name from the path. Uri.Segments keeps the leading "/" as its own entry, so "/name" has
 * two segments and "/fundraising/name" has three. GetPageShortName indexes segments only after
 * GetDeepLinkType has matched a branch whose count guarantees they exist.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;

namespace VELDAZA.Mobile.Core.Extensions
{
	public class DeepLinkHostRegex
	{
		public static string Monolith = @"^(www)|^(v3-rc)|^(v3-integration)|^(v3-staging)(\.[A-Za-z0-9]+)?.fundhub.example$";
		public static string Crowdfunding = @"^crowdfunding(\.[A-Za-z0-9]+)?.fundhub.example$";
		public static string Campaign = @"^campaign(\.[A-Za-z0-9]+)?.fundhub.example$";
	}

    public static class UriExtensions
    {
        /// <summary>
        /// Branches are tested in order. The yimby and crowdfunding prefixes on the monolith host
        /// must come before the plain two-segment rule; otherwise "/yimby" would fall through to
        /// Fundraising. Trim("/") drops the trailing slash that Segments keeps on inner entries.
        /// </summary>
        public static DeepLinkType GetDeepLinkType(this Uri uri)
        {
            if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Crowdfunding) && uri.Segments.Count() == 2)
            {
                return DeepLinkType.Crowdfunding;
            }
            else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Monolith) &&
                     uri.Segments.Count() == 3 &&
                     uri.Segments[1].Trim("/").ToLowerInvariant() == "yimby")
            {
                return DeepLinkType.Crowdfunding;
            }
            else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Monolith) && 
                     uri.Segments.Count() == 2 && 
                     uri.Segments[1].Trim("/").ToLowerInvariant() == "yimby")
            {
                return DeepLinkType.Crowdfunding;
            }
            else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Monolith) && 
                     uri.Segments.Count() == 3 && 
                     uri.Segments[1].Trim("/").ToLowerInvariant() == "crowdfunding")
            {
                return DeepLinkType.Crowdfunding;
            }
            else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Monolith) &&
                     uri.Segments.Count() == 3 &&
                     uri.Segments[1].Trim("/").ToLowerInvariant() == "fundraising")
            {
                return DeepLinkType.Fundraising;
            }
            else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Monolith) && uri.Segments.Count() == 2)
            {
                return DeepLinkType.Fundraising;
            }
			else if (Regex.IsMatch(uri.Host, DeepLinkHostRegex.Campaign) && uri.Segments.Count() == 2)
			{
				return DeepLinkType.Campaign;
			}
			
            return DeepLinkType.Unknown;
        }

		/// <summary>
		/// Returns the lowercased page name. "/fundraising/Bob" and "/Bob" both give "bob". A path
		/// that is only a prefix, such as "/yimby", reaches the break and yields an empty string.
		/// </summary>
		public static string GetPageShortName(this Uri uri)
		{
			switch (uri.GetDeepLinkType())
			{
				case DeepLinkType.Fundraising:
				case DeepLinkType.Campaign:
					// Campaigns "fundraising/pageName" or "pageName"
					if (uri.Segments[1].Trim("/").ToLowerInvariant() != "fundraising") return uri.Segments[1].Trim("/").ToLowerInvariant();
					else if (uri.Segments.Count() == 3) return uri.Segments[2].Trim("/").ToLowerInvariant();
					break;
				case DeepLinkType.Crowdfunding:
					// Crowdfunding "crowdfunding/pageName" or "pageName"
					if (uri.Segments[1].Trim("/").ToLowerInvariant() != "yimby" && uri.Segments[1].Trim("/").ToLowerInvariant() != "crowdfunding") return uri.Segments[1].Trim("/").ToLowerInvariant();
					else if (uri.Segments.Count() == 3) return uri.Segments[2].Trim("/").ToLowerInvariant();
					break;
				default:
					return "";
			}
			return "";
		}		
    }
}
