/*
 * Get-started screen with login, terms and privacy policy commands.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Onboarding
{
	public interface IGetStartedViewModel
	{
		ICommand GoToLoginCommand { get; }
		ICommand ShowTermsAndConditionsCommand { get; }		
		ICommand ShowPrivacyPolicyCommand { get; }		
	}
}
