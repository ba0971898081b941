/*
 * Contract for a profile screen's view model built from a header and a pages-and-donations child,
 * with commands to refresh data and open settings.
 */
using VELDAZA.Mobile.Core.ViewModels.Profile;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
	public interface IProfileViewModel
	{
		Task Init();
		ICommand RefreshProfileScreenDataCommand { get; }

		IProfileHeaderViewModel ProfileHeaderViewModel { get; set; }

		IPagesAndDonationsViewModel PagesAndDonationsViewModel { get; set; }

		ICommand ShowSettingsCommand { get; }

		/// <summary>
		/// Raised so listeners know a data refresh has finished.
		/// </summary>
		event EventHandler DataRefreshComplete;
	}
}
