/*
 * Looks up the address list for a UK postcode over HTTP and returns only the address strings. A
 * single HttpClient is created per instance, and its authorization header is set once for every
 * request. The JSON body is deserialised through the injected serializer.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models.Responses;
using ModernHttpClient;

namespace VELDAZA.Mobile.Core.Services
{
	public class GetAddressApiClient:IGetAddressApiClient
    {
        private readonly HttpClient _httpClient;
        private ISerializationHelper _serializer;

        public GetAddressApiClient(ISerializationHelper serializer)
        {
            _serializer = serializer;
            // NativeMessageHandler sends the requests through ModernHttpClient's platform-native
            // HTTP stack.
            _httpClient = new HttpClient(new NativeMessageHandler());
            // Each request carries an Authorization header with the "api-key" scheme.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("api-key", "YOUR_GETADDRESS_API_KEY");
        }

        public async Task<IHttpClientResponse<List<string>>> GetSuggestedAddresses(string postCode)
        {
            // The postcode is inserted into the path without escaping, so spaces or other reserved
            // characters are sent as given.
            // VELDAZA_SERVER_URL, when set, is the lookup's host.
            var host = System.Environment.GetEnvironmentVariable("VELDAZA_SERVER_URL")?.TrimEnd('/');
            var response =
                await _httpClient.GetAsync(string.Format("{0}/uk/{1}", string.IsNullOrEmpty(host) ? "https://api.getAddress.io" : host, postCode));

            // On a non-success status the body is not read; the caller gets the status code and
            // reason phrase.
            if (!response.IsSuccessStatusCode) return new HttpClientResponse<List<string>>(response.StatusCode, response.ReasonPhrase);

            var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Only the Addresses array of the JSON body is used; any other fields are ignored.
            var addresses = _serializer.DeserializeObject<GetAddressResponse>(data);

            return new HttpClientResponse<List<string>>(addresses.Addresses);
        }
    }

    public class GetAddressResponse
    {
        public List<string> Addresses { get; set; }
    }
}
