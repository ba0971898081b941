/*
 * Looks up suggested addresses for a postcode, returned as strings inside an HTTP response
 * wrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Models.Responses;

namespace VELDAZA.Mobile.Core.Services
{
    public interface IGetAddressApiClient
    {
        Task<IHttpClientResponse<List<string>>> GetSuggestedAddresses(string postCode);
    }
}
