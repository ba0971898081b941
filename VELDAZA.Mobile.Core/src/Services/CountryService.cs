/*
 * Serves the list of supported countries from a cache kept in the storage repository under one
 * key, and refreshes it from the API when the stored copy is missing or at least 24 hours old.
 * GetCurrentUserRegisteredCountryAsync builds on GetSupportedCountriesAsync, so it can trigger a
 * network call. If the API call fails, the failure is published to the messenger and the stale or
 * empty list stays in place; the method does not throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using System;

namespace VELDAZA.Mobile.Core.Services
{
    /// <summary>
    /// Stored as one entry so the countries and their fetch time are written and read together. A
    /// list whose LastUpdated was never set holds DateTime.MinValue and is therefore always stale.
    /// </summary>
    public class CountryList
    {
        public CountryList()
        {
            Countries = new List<Country>();
        }

        public List<Country> Countries { get; set; }
        public DateTime LastUpdated { get; set; }
    }

    public class CountryService : ICountryService
    {
        private const string StorageKey = "CountryList";
        private readonly IJGApiClient jgApiClient;
        private readonly IStorageRepository repository;
        private readonly IAccountService accountService;
        private readonly IMvxMessenger messenger;

        public CountryService(IJGApiClient jgApiClient, IStorageRepository repository, IAccountService accountService, IMvxMessenger messenger)
        {
            this.jgApiClient = jgApiClient;
            this.repository = repository;
            this.messenger = messenger;
            this.accountService = accountService;
        }

        public async Task<List<Country>> GetSupportedCountriesAsync(bool isNetworkAvailable = true)
        {
            var countryList = await repository.GetAsync<CountryList>(StorageKey).ConfigureAwait(false);
            // Freshness is measured in UTC total hours. A list fetched 23.5 hours ago is returned
            // as is; one fetched 24 hours ago falls through to a refresh.
            if (countryList != null && countryList.Countries != null && (DateTime.UtcNow - countryList.LastUpdated).TotalHours < 24)
                return countryList.Countries;

            //do not continue to get API call if we dont have network
            if (countryList == null) countryList = new CountryList();
            // Offline, the caller gets the stale stored list if one exists. With nothing stored,
            // the new CountryList supplies an empty list.
            if (!isNetworkAvailable) return countryList.Countries;

            try
            {
                var response = await jgApiClient.GetCountriesAsync().ConfigureAwait(false);
                if (response.Success)
                {
                    // A successful response replaces the cached value, even when Data is null. The
                    // new stamp restarts the 24-hour window.
                    countryList = new CountryList
                    {
                        Countries = response.Data,
                        LastUpdated = DateTime.UtcNow
                    };

                    // The save is not awaited, so the list is returned before it is written and a
                    // failed save is not seen here.
                    repository.SaveAsync(StorageKey, countryList).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed. The method then returns whatever list
                // it held before the API call.
                messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }

            return countryList.Countries;
        }

        public async Task<Country> GetCurrentUserRegisteredCountryAsync()
        {
            Country registeredCountry = null;
            // Always passes true, so a stale cache leads to an API attempt whatever the connection
            // state.
            var countries = await GetSupportedCountriesAsync(true).ConfigureAwait(false);
            if (countries != null)
            {
                // Matching is an exact, case-sensitive comparison of Country.Name with the
                // account's address country. No account, a blank country or no match yields null.
                var account = await accountService.GetAccountFromDBAsync();
                if (account != null && !string.IsNullOrWhiteSpace(account.Address.Country))
                    registeredCountry = countries.FirstOrDefault(c => c.Name == account.Address.Country);
            }

            return registeredCountry;
        }
    }
}
