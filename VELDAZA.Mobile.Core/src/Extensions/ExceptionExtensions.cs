/*
 * Decides whether an exception should be kept out of logs, treating cancelled tasks and a set of
 * network failures as noise.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.Extensions
{
	public static class ExceptionExtensions
	{
		public static bool IsIgnoredForLogging(this Exception ex)
		{
			// True for a TaskCanceledException, or for a WebException whose message contains one
			// of seven phrases, compared case-insensitively by lowering both sides. For example, a
			// WebException reading "Error: ConnectFailure (Connection refused)" gives true, while
			// an HttpRequestException with the same text gives false because only WebException is
			// checked. A null exception gives false, since every is-check fails first.
			return ex is TaskCanceledException ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("Service Unavailable".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("ConnectFailure".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("SendFailure".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("ReceiveFailure".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("ReadDone".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("Connection refused".ToLowerInvariant())) ||
				(ex is WebException && ex.Message.ToLowerInvariant().Contains("NameResolutionFailure".ToLowerInvariant()));
		}
	}
}
