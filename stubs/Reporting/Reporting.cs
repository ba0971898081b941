// Plain stand-ins for the crash-reporting SDKs Mindscape.Raygun4Net and Xamarin.Insights: the
// members the app calls, sending nothing anywhere. Insights is never initialised by the app, so
// its reports are not made.
using System;

namespace Mindscape.Raygun4Net
{
	public class RaygunClient
	{
		public string User { get; set; }

		/// <summary>The client set up by Attach (one with no key before that).</summary>
		public static RaygunClient Current { get; private set; } = new RaygunClient ();

		public static void Attach (string apiKey)
		{
			Current = new RaygunClient ();
		}

		public void Send (Exception exception)
		{
		}
	}
}

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity { Warning, Error, Critical }

		public static bool IsInitialized { get; private set; }

		public static void Report (Exception exception, Severity severity)
		{
		}
	}
}
