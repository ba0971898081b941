using System.Net.Http;
using System.Net;

namespace VELDAZA.Mobile.Core.Models.Responses
{
	public class HttpClientResponse<T> : HttpClientResponse, IHttpClientResponse<T>
	{
		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public T Data  { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="VELDAZA.Mobile.Core.Models.Responses.HttpClientResponse`1"/> class.
		/// </summary>
		/// <param name="data">Data.</param>
		public HttpClientResponse (T data)
		{
			Data = data;
		}

		public HttpClientResponse (System.Net.HttpStatusCode statusCode, string errorText) : base(statusCode, errorText)
		{
			// Data is default(T) here, so a null or zero Data does not by itself show failure; the
			// status code and text do.
			Data = default(T);
		}
	}
}
