/*
 * A payload-free messenger message that carries only its sender.
 */
namespace VELDAZA.Mobile.Core.Messages
{
	public class UpdateDeviceTokenAndSubscriptionsMessage : MvvmCross.Plugins.Messenger.MvxMessage
	{
		public UpdateDeviceTokenAndSubscriptionsMessage(object sender) : base(sender)
		{
		}
	}
}
