using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.Api
{
	/// <summary>
	/// A messenger message carrying display text, null until assigned.
	/// </summary>
	public class ShowBanner : MvxMessage
	{
		public ShowBanner(object sender) : base(sender)
		{
		}

		public string Message { get; set; }
	}
}
