using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
	/// <summary>
	/// A payload-free messenger message that carries only its sender.
	/// </summary>
	public class DismissConnectWithFacebookPromptMessage : MvxMessage
	{
		public DismissConnectWithFacebookPromptMessage(object sender) : base(sender)
		{
		}
	}
}
