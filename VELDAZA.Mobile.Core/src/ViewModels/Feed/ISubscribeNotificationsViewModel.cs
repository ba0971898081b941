/*
 * Notification subscription prompt exposing a subscribe command and a dismiss command.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
	public interface ISubscribeNotificationsViewModel
	{
		ICommand SubscribeNotificationsCommand { get; }
    ICommand DismissSubscribeNotificationsPromptCommand { get; }
	}
}
