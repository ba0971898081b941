/*
 * Currency data: the full list, a code-to-symbol map, and symbol lookup by code in both async and
 * synchronous forms.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.Services
{
	public interface ICurrencyService
	{
		Task<List<Currency>> GetCurrenciesAsync();
        Task<string> GetCurrencySymbolAsync(string currencyCode);
        string GetCurrencySymbol(string currencyCode);
        Task<Dictionary<string, string>> GetCurrencyMapAsync();
	}
}
