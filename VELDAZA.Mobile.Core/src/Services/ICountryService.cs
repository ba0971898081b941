/*
 * Country lookups: the supported list, with a flag telling the implementation whether the network
 * is available, and the user's registered country.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface ICountryService
	{
		Task<List<Country>> GetSupportedCountriesAsync(bool isNetworkAvailable = true);
		Task<Country> GetCurrentUserRegisteredCountryAsync();
	}
}
