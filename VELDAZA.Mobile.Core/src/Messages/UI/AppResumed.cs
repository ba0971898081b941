using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
	/// <summary>
	/// A payload-free messenger message; the type alone signals subscribers.
	/// </summary>
	public class AppResumed : MvxMessage
	{
		public AppResumed(object sender) : base(sender)
		{
		}
	}
}
