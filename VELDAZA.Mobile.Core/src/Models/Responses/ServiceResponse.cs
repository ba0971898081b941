/*
 * Two result types for service and HTTP calls: the parameterless constructor means success, the
 * other records error details and sets Success to false, and all values are read-only after
 * construction.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class ServiceResponse
    {
        public ServiceResponse()
        {
            Success = true;
        }

        public ServiceResponse(string errorTitle, string errorText)
        {
            ErrorTitle = errorTitle;
            ErrorText = errorText;
            Success = false;
        }

        public bool Success { get; private set; }

        public string ErrorTitle { get; private set; }

        public string ErrorText { get; private set; }
    }

    public class HttpClientResponse : IHttpClientResponse
    {
        public HttpClientResponse()
        {
            // A successful response leaves StatusCode at its default of zero rather than 200.
            Success = true;
        }

        public HttpClientResponse(System.Net.HttpStatusCode statusCode, string errorText)
        {
            Success = false;
            StatusCode = statusCode;
            ErrorText = errorText;
        }

        public bool Success { get; private set; }

        public System.Net.HttpStatusCode StatusCode { get; private set; }

        public string ErrorText { get; private set; }
    }
}
