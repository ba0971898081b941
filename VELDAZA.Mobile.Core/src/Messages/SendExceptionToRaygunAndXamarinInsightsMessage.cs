using System;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
	/// <summary>
	/// A messenger message that always holds a non-null Exception.
	/// </summary>
	public class SendExceptionToRaygunAndXamarinInsightsMessage : MvxMessage
	{
		public Exception Exception { get; private set; }

		public SendExceptionToRaygunAndXamarinInsightsMessage(object sender, Exception ex) : base(sender)
		{
			// A null exception is replaced with an empty Exception; the string constructor
			// likewise replaces a null message with "".
			Exception = ex ?? new Exception();
		}

		public SendExceptionToRaygunAndXamarinInsightsMessage(object sender, string message) : base(sender)
		{
			Exception = new Exception(message ?? "");
		}
	}
}
