// Plain stand-in for the Mixpanel SDK's in-app notification (see MixpanelAPI.cs): the fields the
// app's code reads; a test makes one to offer through MixpanelAPI.OfferNotification.
namespace Mixpanel.Android.MpMetrics
{
	public class InAppNotification
	{
		public InAppNotification (string title, string body, string callToAction)
		{
			Title = title;
			Body = body;
			CallToAction = callToAction;
		}

		public string Title { get; }

		public string Body { get; }

		public string CallToAction { get; }
	}
}
