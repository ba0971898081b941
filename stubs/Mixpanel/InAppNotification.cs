// Plain stand-in for the Mixpanel SDK's in-app notification (see MixpanelAPI.cs): the fields the
// app's code reads.
namespace Mixpanel.Android.MpMetrics
{
	public class InAppNotification
	{
		public string Title { get; }

		public string Body { get; }

		public string CallToAction { get; }
	}
}
