// Plain stand-ins for the crash-reporting SDKs Mindscape.Raygun4Net and Xamarin.Insights: what the
// app sends is recorded in memory (Sent, Reports, Events); nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace Mindscape.Raygun4Net
{
	public class RaygunClient
	{
		public RaygunClient (string apiKey)
		{
			ApiKey = apiKey;
		}

		public string ApiKey { get; }
		public string User { get; set; }
		public List<Exception> Sent { get; } = new List<Exception> ();

		/// <summary>The client set up by Attach (one with no key before that).</summary>
		public static RaygunClient Current { get; private set; } = new RaygunClient (null);

		public static void Attach (string apiKey)
		{
			Current = new RaygunClient (apiKey);
		}

		public void Send (Exception exception)
		{
			lock (Sent)
				Sent.Add (exception);
		}
	}
}

namespace Xamarin
{
	public static class Insights
	{
		public enum Severity { Warning, Error, Critical }

		public static bool IsInitialized { get; private set; }
		public static List<KeyValuePair<Exception, Severity>> Reports { get; } = new List<KeyValuePair<Exception, Severity>> ();
		public static List<string> Events { get; } = new List<string> ();

		public static void Initialize (string apiKey)
		{
			IsInitialized = true;
		}

		public static void Report (Exception exception, Severity severity)
		{
			lock (Reports)
				Reports.Add (new KeyValuePair<Exception, Severity> (exception, severity));
		}

		public static void Track (string trackIdentifier, IDictionary<string, string> table = null)
		{
			lock (Events)
				Events.Add (trackIdentifier);
		}
	}
}
