/*
 * Wraps one HttpClient that runs on the native message handler, with two variants of each HTTP
 * verb. The plain variant inspects the response and, on a 401, publishes an unauthorised-user
 * message and an analytics event through the messenger. The NoAuthCheck variant returns the
 * response untouched. BaseAddress and DefaultRequestHeaders act directly on the wrapped client, so
 * they apply to every later request from this instance.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using ModernHttpClient;

namespace VELDAZA.Mobile.Core.Services
{
	public class JGHttpClient : IJGHttpClient
	{
		private readonly HttpClient _httpClient = new HttpClient(new NativeMessageHandler());
		/// <summary>
		/// Resolved from the MvvmCross container when the object is constructed, so IMvxMessenger
		/// must already be registered by then.
		/// </summary>
		private readonly IMvxMessenger _messenger = Mvx.Resolve<IMvxMessenger>();

		#region HttpClient Wrappers

		public async Task<HttpResponseMessage> DeleteAsync (string requestUri)
		{
			var response = await _httpClient.DeleteAsync (requestUri).ConfigureAwait (false);
			CheckAuthenticationStatus (response);
			return response;
		}

		public async Task<HttpResponseMessage> DeleteAsyncNoAuthCheck (string requestUri)
		{
			return await _httpClient.DeleteAsync (requestUri).ConfigureAwait (false);
		}

		public async Task<HttpResponseMessage> GetAsync (string requestUri)
		{
			// GetAsync is the only method here that catches exceptions. Any failure of the request
			// becomes a synthetic 503 response, while the other methods let exceptions reach the
			// caller.
			try
			{
				var response = await _httpClient.GetAsync (requestUri).ConfigureAwait(false);
				CheckAuthenticationStatus(response);
				return response;
			}
			catch
			{
				// This response has no RequestMessage and skips the 401 check.
				return new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
			}
		}

		public async Task<HttpResponseMessage> GetAsyncNoAuthCheck (string requestUri)
		{
			return await _httpClient.GetAsync (requestUri).ConfigureAwait (false);
		}

		public async Task<HttpResponseMessage> PostAsync (string requestUri, HttpContent content)
		{
			var response = await _httpClient.PostAsync (requestUri, content).ConfigureAwait (false);
			CheckAuthenticationStatus (response);
			return response;
		}

		public async Task<HttpResponseMessage> PostAsyncNoAuthCheck (string requestUri, HttpContent content)
		{
			return await _httpClient.PostAsync (requestUri, content).ConfigureAwait (false);
		}

		public async Task<HttpResponseMessage> PutAsync (string requestUri, HttpContent content)
		{
			var response = await _httpClient.PutAsync (requestUri, content).ConfigureAwait (false);
			CheckAuthenticationStatus (response);
			return response;
		}

		public async Task<HttpResponseMessage> PutAsyncNoAuthCheck (string requestUri, HttpContent content)
		{
			return await _httpClient.PutAsync (requestUri, content).ConfigureAwait (false);
		}

		public async Task<HttpResponseMessage> SendAsync (HttpRequestMessage request)
		{
			var response = await _httpClient.SendAsync (request).ConfigureAwait (false);
			CheckAuthenticationStatus (response);
			return response;
		}

		public async Task<HttpResponseMessage> SendAsyncNoAuthCheck (HttpRequestMessage request)
		{
			return await _httpClient.SendAsync (request).ConfigureAwait (false);
		}

		public async Task<HttpResponseMessage> HeadAsync (string requestUri)
		{
			// HeadAsync performs no 401 check, like the NoAuthCheck variants.
			return await _httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Head, requestUri)).ConfigureAwait (false);
		}

		#endregion

		#region HttpClient Properties

		/// <summary>
		/// Relative URIs passed to the wrapper methods are resolved against this address.
		/// </summary>
		public Uri BaseAddress {
			get {
				return _httpClient.BaseAddress;
			}
			set {
				_httpClient.BaseAddress = value;
			}
		}

		/// <summary>
		/// Headers added here are sent on every request from this instance, checked or not.
		/// </summary>
		public HttpRequestHeaders DefaultRequestHeaders {
			get { return _httpClient.DefaultRequestHeaders; }
		}

		#endregion

		/// <summary>
		/// Check for a 401 unauthorised response from the API and logout the user in this case.
		/// </summary>
		private void CheckAuthenticationStatus(HttpResponseMessage response)
		{
			// Only status 401 triggers the messages; every other status, including 403, passes
			// through silently.
			if (response.StatusCode == HttpStatusCode.Unauthorized) {
				// The unauthorised message is published before the analytics event.
				_messenger.Publish(new CurrentUserUnauthorisedMessage(this));
				var analyticsMsg = new AnalyticsEventMessage(this, AnalyticsEvent.User_Unauthorised_Api_Call);
				// Falls back to an empty string when the response carries no request URI.
				analyticsMsg.EventProperties["Request Url"] = response?.RequestMessage?.RequestUri?.ToString() ?? "";
				_messenger.Publish(analyticsMsg);
			}
		}
	}
}
