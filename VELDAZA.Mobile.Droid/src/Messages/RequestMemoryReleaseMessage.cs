/*
 * An MvvmCross messenger message that carries nothing beyond its sender.
 */
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Droid.Messages
{
	public class RequestMemoryReleaseMessage : MvxMessage
	{
		public RequestMemoryReleaseMessage(object sender) : base(sender)
		{
		}
	}
}
