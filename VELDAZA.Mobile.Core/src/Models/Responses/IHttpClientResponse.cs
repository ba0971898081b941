/*
 * Result of an HTTP call: a success flag, a status code and error text. A generic variant extends
 * it with typed data.
 */
using System.Net;

namespace VELDAZA.Mobile.Core.Models.Responses
{
    public interface IHttpClientResponse
    {
        bool Success { get; }
        HttpStatusCode StatusCode { get; }
        string ErrorText { get; }
    }

    public interface IHttpClientResponse<T> : IHttpClientResponse
    {
        T Data { get; }
    }
}
