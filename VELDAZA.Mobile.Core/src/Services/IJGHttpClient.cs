 /*
  * An HttpClient-like surface that the API client sends its requests through: a settable base
  * address, default headers and one method per HTTP verb. Every verb but HEAD comes in a plain
  * form and a NoAuthCheck form, which match the NoAuthCheck calls IJGApiClient keeps for log-out.
  */
 using System.Net.Http;
 using System.Net.Http.Headers;
 using System.Threading.Tasks;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface IJGHttpClient
 	{
	    System.Uri BaseAddress { get; set; }
        HttpRequestHeaders DefaultRequestHeaders { get; }
        Task<HttpResponseMessage> DeleteAsync(string requestUri);
        Task<HttpResponseMessage> DeleteAsyncNoAuthCheck(string requestUri);
        Task<HttpResponseMessage> GetAsync(string requestUri);
        Task<HttpResponseMessage> GetAsyncNoAuthCheck(string requestUri);
        Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content); 
        Task<HttpResponseMessage> PostAsyncNoAuthCheck(string requestUri, HttpContent content);
        Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content);
        Task<HttpResponseMessage> PutAsyncNoAuthCheck(string requestUri, HttpContent content);
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
        Task<HttpResponseMessage> SendAsyncNoAuthCheck(HttpRequestMessage request);
		Task<HttpResponseMessage> HeadAsync(string requestUri);
 	}
 }
