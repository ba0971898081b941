/*
 * ShowGetStarted is a method, not a property, and each call returns a new command that navigates
 * to GetStartedViewModel.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Onboarding
{
    public class OnboardingViewModel : BaseViewModel, IOnboardingViewModel
    {
        public OnboardingViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService) : base(messenger, userService, networkReachabilityService)
        {
        }

        public ICommand ShowGetStarted()
        {
            return new MvxCommand(() => ShowViewModel<GetStartedViewModel>());
        }
    }
}
