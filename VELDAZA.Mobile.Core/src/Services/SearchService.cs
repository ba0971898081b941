/*
 * Runs a search through the API client, scoped to a country, and turns the API's grouped results
 * into SearchResultsGroup objects. SearchAsync first resolves the country code, from the user's
 * registered country or else the device region, and then calls the API. It maps each group by its
 * Specific key and keeps only the charity, fundraising, crowdfunding and campaign groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Plugins.Messenger;
using System.Threading.Tasks;

using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public class SearchService : ISearchService
    {
		private readonly IMvxMessenger _messenger;
	    private readonly IEnvironmentConfigurationSettings _configurationSettings;
	    private readonly IJGApiClient _jgApiClient;
        private readonly ICountryService countryService;
        private readonly ILocaleService localeService;

        public SearchService(IMvxMessenger messenger, IJGApiClient jgApiClient,
            IEnvironmentConfigurationSettings configurationSettings, ICountryService countryService, ILocaleService localeService)
	    {
	        _messenger = messenger;
	        _configurationSettings = configurationSettings;
	        _jgApiClient = jgApiClient;
            this.countryService=countryService;
            this.localeService=localeService;
	    }


        /// <summary>
        /// Search for things.
        /// </summary>
        /// <param name="query">Query string</param>
        /// <param name="resultsPerGroup">Result count per group (type of record)</param>
        /// <param name="offset">Pagination Start</param>
        /// <param name="specificGroup">A specific group to search in.</param>
        public async Task<ServiceResponse<List<SearchResultsGroup>>> SearchAsync(string query,
            int resultsPerGroup = 0, int offset = 0, string specificGroup=""  )
        {
            // A missing country, or a null or empty code on it, falls back to the device region
            // code.
            var country = await this.countryService.GetCurrentUserRegisteredCountryAsync();
            var countryCode=country?.CountryCode;
            if(String.IsNullOrEmpty(countryCode))
                countryCode = this.localeService.DeviceRegionCode;
            var response = await _jgApiClient.SearchAsync (query, resultsPerGroup, offset, specificGroup, countryCode);

			// A failed API call returns an error response titled "Search" without reaching the
			// mapping.
			if (!response.Success)
				return 
					new ServiceResponse<List<SearchResultsGroup>> ("Search", response.ErrorText);

			// Any exception thrown while mapping is written to debug output, and the method then
			// returns null rather than a ServiceResponse, so callers can receive null here.
			try {
				// Select is lazy, so MapSearchResultsGroup actually runs when ToList enumerates
				// below, still inside the try.
				var results = response.Data.GroupedResults.Select (MapSearchResultsGroup);

                // GlobalProject and Other groups are built by the mapper but dropped here. The
                // surviving groups keep the API's order.
                return new ServiceResponse<List<SearchResultsGroup>> (
                    results.Where(r =>r.GroupType == SearchGroupType.Charity || 
                                  r.GroupType == SearchGroupType.Fundraising || r.GroupType== SearchGroupType.Crowdfunding || 
                                  r.GroupType == SearchGroupType.Campaign).ToList());

			} catch (Exception e) {
				System.Diagnostics.Debug.WriteLine (e);
				return null;
			}
        }

        /// <summary>
        /// Copies the title, the Specific key and the count, then chooses the group type and
        /// per-item text by that key. Any key not listed falls to Other. Every item is built from
        /// the same fields apart from its subtitle and link.
        /// </summary>
        private SearchResultsGroup MapSearchResultsGroup (GroupedResult source)
        {
            var result = new SearchResultsGroup
            {
                Title = source.Title,
                Id = source.Specific,
                Total = source.Count
            };

			switch (source.Specific) {

			case "crowdfunding":
				result.GroupType = SearchGroupType.Crowdfunding;
                // Crowdfunding items get generated text: a PitchFor of "a new roof" gives the
                // title "Raising funds to a new roof", and the subtitle is "by " followed by the
                // owner's full name.
                result.Results = source.Results.Select (r => new SearchResultItem(r.Id, $"Raising funds to {r.PitchFor}", $"by {r.OwnerFullName}", r.CountryCode, r.Logo, r.LinkPath, "http:")).ToList ();
				break;

			// Two keys share the Fundraising type and show the item's own name and subtext.
			case "localproject":
            case "fundraiser":
				result.GroupType = SearchGroupType.Fundraising;
                result.Results = source.Results.Select(r => new SearchResultItem(r.Id, r.Name, r.Subtext, r.CountryCode, r.Logo, r.LinkPath, "http:")).ToList();
				break;

			case "charity":
				result.GroupType = SearchGroupType.Charity;
                // Only charities take their subtitle from GetCharityDescription. The other groups
                // use Subtext or Description directly.
                result.Results = source.Results.Select(r => new SearchResultItem(r.Id, r.Name, GetCharityDescription(r), r.CountryCode, r.Logo,r.LinkPath, "http:")).ToList();
				break;

			case "globalproject":
				result.GroupType = SearchGroupType.GlobalProject;
                result.Results = source.Results.Select (r => new SearchResultItem (r.Id, r.Name, r.Description, r.CountryCode, r.Logo, r.LinkPath, "http:")).ToList ();
				break;

			case "campaign":
				result.GroupType = SearchGroupType.Campaign;
                // Campaign items use Link instead of LinkPath and carry no country code.
                result.Results = source.Results.Select (r => new SearchResultItem (r.Id, r.Name, r.Description, null, r.Logo, r.Link, "http:")).ToList ();
				break;

			default:
				result.GroupType = SearchGroupType.Other;
                result.Results = source.Results.Select (r => new SearchResultItem (r.Id, r.Name, r.Description, r.CountryCode, r.Logo,r.LinkPath, "http:")).ToList ();
				break;
			}
			return result;
        }

		/// <summary>
		/// Builds a charity subtitle from both profile fields: a ProfileWhat of "feed" and a
		/// ProfileWhy of "end hunger" give "We feed to end hunger". If either field is null, empty
		/// or whitespace, the plain Description is returned instead.
		/// </summary>
		private string GetCharityDescription(SearchResult result)
		{
			return string.IsNullOrWhiteSpace (result.ProfileWhat) || string.IsNullOrWhiteSpace (result.ProfileWhy) ? 
				result.Description : 
				$"We {result.ProfileWhat} to {result.ProfileWhy}";
		}
    }
}
