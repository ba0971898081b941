/*
 * Tabbed home view model that builds the three tab view models and returns to the start screen
 * when the current user is reported unauthorised. Init must run before ViewModels or the tab
 * properties are read, because they stay null until then. The unauthorised-message handler runs on
 * the main thread. It publishes an analytics event and shows at most one session-expired alert
 * unless a logout is in progress. It then always clears the navigation stack to
 * GetStartedViewModel.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Onboarding;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ViewModels
{
	public class TabbedHomeViewModel : BaseViewModel, ITabbedHomeViewModel
	{
		private readonly MvxSubscriptionToken currentUserUnauthorisedMessageToken;
		private readonly IUserInteraction _userInteraction;
		private readonly IAuthenticationService _authenticationService;

		private bool _alertShowing = false;

		public TabbedHomeViewModel(
			IMvxMessenger messenger,
			IUserService userService,
			INetworkReachabilityService networkReachabilityService,
			IUserInteraction userInteraction,
			IAuthenticationService authenticationService)
				: base(messenger, userService, networkReachabilityService)
		{
			_userInteraction = userInteraction;
			_authenticationService = authenticationService;

			currentUserUnauthorisedMessageToken = Messenger.SubscribeOnMainThread<CurrentUserUnauthorisedMessage>((msg) =>
			{
				var analyticsEvent = new AnalyticsEventMessage(this, VELDAZA.Mobile.Core.Services.Interfaces.AnalyticsEvent.User_Session_Expired_Because_Unauthorised);

				// Records whether a logout was under way, as the string "True" or "False" from
				// bool.ToString.
				analyticsEvent.EventProperties["_authenticationService.UserIsLoggingOut"] = _authenticationService.UserIsLoggingOut.ToString();

				Messenger.Publish(analyticsEvent);

				// This flag belongs to the instance and is separate from the base class's static
				// one. The alert is skipped while UserIsLoggingOut is true, but the navigation
				// below still happens.
				if(!_alertShowing && !_authenticationService.UserIsLoggingOut)
				{
					_alertShowing = true;

					_userInteraction.Alert("Please log in to continue", () => { 
						_alertShowing = false;
					}, "Session Expired", "OK");
				}

				// Runs whether or not an alert was shown, so every unauthorised message resets
				// navigation.
				ClearStackAndShowViewModel<GetStartedViewModel>();
			});
		}

		public MvxViewModel HomeTabViewModel { get; set; }

		public MvxViewModel ProfileTabViewModel { get; set; }

		public MvxViewModel SearchTabViewModel { get; set; }

		public IReadOnlyList<MvxViewModel> ViewModels { get; private set; }

		public void Init()
		{
			var viewModelLoader = Mvx.Resolve<IMvxViewModelLoader>();

			var request = new MvxViewModelRequest(typeof(HomeViewModel), null, null, null);
			// Each tab view model is loaded with no parameters; the as cast yields null if the
			// loaded object is not an MvxViewModel.
			HomeTabViewModel = viewModelLoader.LoadViewModel(request, null) as MvxViewModel;

			request = new MvxViewModelRequest(typeof(ProfileViewModel), null, null, null);
			ProfileTabViewModel = viewModelLoader.LoadViewModel(request, null) as MvxViewModel;

			request = new MvxViewModelRequest(typeof(SearchViewModel), null, null, null);
			SearchTabViewModel = viewModelLoader.LoadViewModel(request, null) as MvxViewModel;

			// List order is Home, Search, Profile, which differs from the order of the properties
			// above.
			ViewModels = new List<MvxViewModel>()
			{
				HomeTabViewModel,
				SearchTabViewModel,
				ProfileTabViewModel
			};
		}
	}
}
