/*
 * Notification category settings: editable categories, a save command, a DataRefreshed event and
 * an awaitable Init.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{	
	public interface INotificationsViewModel
	{
		ObservableCollection<NotificationCategory> NotificationCategories { get; set; }
		ICommand SaveNotificationCategorySubscriptions { get; }

		event EventHandler DataRefreshed;
		Task Init ();
	}

}
