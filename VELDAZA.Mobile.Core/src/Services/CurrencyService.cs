/*
 * Provides the supported currencies and code-to-symbol lookups. The list is cached in memory, in
 * the storage repository under "currencies", and as a code-to-symbol dictionary. The first
 * GetCurrenciesAsync call picks the source: it fetches from the API and awaits the result when
 * nothing is stored, and otherwise uses the stored list and starts an API refresh without awaiting
 * it. Once the in-memory list is set, every later call returns it. GetCurrencyMapAsync and
 * GetCurrencySymbol read from that list, so GetCurrencySymbol finds symbols only after an async
 * load has run.
 */
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public class CurrencyService : ICurrencyService
    {
        public const string GBPCurrencyCode = "GBP";

        private readonly IJGApiClient _apiClient;
        private readonly MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;

        /// <summary>
        /// Assigned once and never cleared. The background refresh only updates storage and
        /// _lastUpdatedTime, not this field.
        /// </summary>
        private List<Currency> _currencies;
        /// <summary>
        /// Set only after a successful API fetch, so in a new instance it holds DateTime.MinValue.
        /// </summary>
        private DateTime _lastUpdatedTime;
        private IStorageRepository _storageRepository;
        private Dictionary<string,string> _currencyMap;

        public CurrencyService(IJGApiClient apiClient, MvvmCross.Plugins.Messenger.IMvxMessenger messenger, IStorageRepository storageRepository)
        {
            _apiClient = apiClient;
            _messenger = messenger;
            _storageRepository = storageRepository;
        }

        public async Task<List<Currency>> GetCurrenciesAsync()
        {
            if (_currencies == null)
            {
                var currenciesFromDB = await _storageRepository.GetAsync<List<Currency>>("currencies").ConfigureAwait(false);

                if (currenciesFromDB == null || (DateTime.UtcNow - _lastUpdatedTime).Hours >= 24)
                {
                    // An empty API result is returned without being kept, so the next call tries
                    // again.
                    var currenciesFromAPI = await GetCurrenciesFromAPI();
                    if (currenciesFromAPI.Count == 0)
                        return currenciesFromAPI;
                    _currencies = currenciesFromAPI;
                }
                else
                {
                    _currencies = currenciesFromDB;
                    // The returned list is discarded. This call only refreshes the stored copy and
                    // _lastUpdatedTime.
                    GetCurrenciesFromAPI().LogIfFailed();
                }
            }
            return _currencies;
        }

        private async Task<List<Currency>> GetCurrenciesFromAPI()
        {
            // Any failure yields an empty list, which GetCurrenciesAsync does not keep in memory.
            var currencies = new List<Currency>();
            try
            {
                var response = await _apiClient.GetSupportedCurrencies().ConfigureAwait(false);
                if (response.Success && response.Data != null)
                {
                    // Sorted by CurrencyCode, then GBP is moved to index 0. For example, [EUR,
                    // GBP, USD] becomes [GBP, EUR, USD].
                    currencies = response.Data.OrderBy(c => c.CurrencyCode).ToList();
                    //put gbp at the top of the list
                    var gbpIndex = currencies.FindIndex(c => c.CurrencyCode == GBPCurrencyCode);
                    if (gbpIndex >= 0)
                    {
                        var gbpCurrency = currencies[gbpIndex];
                        currencies.RemoveAt(gbpIndex);
                        currencies.Insert(0, gbpCurrency);
                    }

                    // Saves response.Data in the order the API sent it. The GBP-first order
                    // applies only to the list this call returns, and the save is not awaited.
                    _storageRepository.SaveAsync("currencies", response.Data).LogIfFailed();
                    _lastUpdatedTime = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                // The exception goes to the messenger instead of being rethrown.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
            return currencies;
        }

		/// <summary>
		/// Loads the list first if needed, so unlike GetCurrencySymbol it works before any earlier
		/// load. An unknown code gives an empty string.
		/// </summary>
		public async Task<string> GetCurrencySymbolAsync(string currencyCode)
		{
			var allCurrencies = await GetCurrenciesAsync().ConfigureAwait(false);
			var symbol = string.Empty;
			if (allCurrencies != null)
			{
				var currency = allCurrencies.FirstOrDefault(c => c.CurrencyCode == currencyCode);
				symbol = currency != null ? currency.CurrencySymbol : string.Empty;
			}
			return symbol;
		}

		/// <summary>
		/// Looks only at the in-memory list and returns an empty string until GetCurrenciesAsync
		/// has filled it.
		/// </summary>
		public string GetCurrencySymbol(string currencyCode)
		{
			if(this._currencies != null)
			{
				var currency = this._currencies.FirstOrDefault(c => c.CurrencyCode == currencyCode);
				if(currency != null)
				{
					return currency.CurrencySymbol;
				}
			}
			return string.Empty;
		}

        public async Task<Dictionary<string,string>> GetCurrencyMapAsync()
        {
            // The map is built once and then reused. An empty currency list returns a fresh empty
            // dictionary that is not cached, so a later call retries.
            if (_currencyMap != null)
                return _currencyMap;

            var currencies = await GetCurrenciesAsync();
            if (currencies.Count == 0)
                return new Dictionary<string, string>();
            // ToDictionary throws if two currencies share a code. Keys are compared ordinally and
            // are case-sensitive.
            _currencyMap = currencies.ToDictionary(x=> x.CurrencyCode, x=> x.CurrencySymbol);
            return _currencyMap;
        }
    }
}
