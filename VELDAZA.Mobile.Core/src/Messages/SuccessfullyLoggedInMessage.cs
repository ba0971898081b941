using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages
{
	/// <summary>
	/// A payload-free messenger message that carries only its sender.
	/// </summary>
	public class SuccessfullyLoggedInMessage : MvxMessage
	{
		public SuccessfullyLoggedInMessage(object sender) : base(sender)
		{
		}
	}
}
