/*
 * A payload-free messenger message that carries only its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
	public class HideConnectWithFacebookPromptMessage : MvxMessage
	{
		public HideConnectWithFacebookPromptMessage(object sender) : base(sender)
		{
		}
	}
}
