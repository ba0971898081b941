/*
 * Contract for the settings screen: commands for rating, inviting, terms, privacy, help, profile
 * and details editing, logout and dismissal. It also exposes string members named alongside
 * several of those commands, the Account and version, and an awaitable Init.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface ISettingsViewModel
  {
    ICommand DismissSettingsCommand { get; }
    ICommand RateAppCommand { get; }
    ICommand InviteFriendsCommand { get; }
    ICommand ShowTermsAndConditionsCommand { get; }
    ICommand ShowPrivacyPolicyCommand { get; }
    ICommand LogoutCommand { get; }
    ICommand ShowHelpCenterCommand { get; }
    ICommand ShowEditProfileCommand { get; }
    ICommand ShowEditDetailsCommand { get; }
    string Version { get; set; }
		string Notifications { get; }
    Account Account { get; set; }

		string Support { get; }
    string TermsConditions { get; }
    string PrivacyPolicy { get; }
    string RateApp { get; }
    string InviteFriends { get; }
    string ShowHelpCenter { get; }
    string Settings { get; }
    string Logout { get; }

    Task Init();
    event EventHandler<string> SendRequestFinished;
    /// <summary>
    /// Events for send and help-center completion; only SendRequestFinished carries a string.
    /// </summary>
    event EventHandler ShowHelpCenterFinished;
	}
}
