/*
 * A payload-free messenger message; the type alone signals subscribers.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
	public class KillKeyboardMessage : MvxMessage
	{
		public KillKeyboardMessage(object sender) : base(sender)
		{
		}
	}
}
