/*
 * ShowGetStarted is a method returning an ICommand, not a property.
 */
using System.Windows.Input;
namespace VELDAZA.Mobile.Core.ViewModels.Onboarding
{
	public interface IOnboardingViewModel
	{		
		ICommand ShowGetStarted();
	}
}
