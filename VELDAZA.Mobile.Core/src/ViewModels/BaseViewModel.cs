/*
 * Shared base for view models that tracks network reachability, shows a single no-connection
 * alert, and wraps navigation, activity-indicator and error messaging. The constructor reads the
 * reachability service's current state. It then attaches a weakly referencing relay, so the
 * service's event updates IsNetworkAvailable and re-raises NetworkReachabilityChanged without
 * keeping the view model alive. Each instance also subscribes on the main thread to
 * NoNetworkErrorMessage, and a static flag shared by every instance lets only one alert be open at
 * a time. The navigation helpers add marker keys to a presentation bundle, and most shortcut
 * methods just publish messages through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Plugin.Connectivity.Abstractions;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        protected readonly IMvxMessenger Messenger;
        protected readonly IUserService UserService;

        private bool _isHidden;
        private bool _isNetworkAvailable;
        private static MvxSubscriptionToken _noNetworkMessageToken;

        //used to show a single no network dialog at one time instead of multiple
        private static bool _alertShowing = false;

        /// <summary>
        /// Raised after IsNetworkAvailable has been updated, passing the service's event arguments
        /// through unchanged.
        /// </summary>
        public event EventHandler<ConnectivityChangedEventArgs> NetworkReachabilityChanged;

        public BaseViewModel(
            IMvxMessenger messenger,
            IUserService userService,
            INetworkReachabilityService networkReachabilityService)
        {
            _networkReachabilityService = networkReachabilityService;
            Messenger = messenger;
            UserService = userService;

            // Seeds the value from the service's current state, because the event only reports
            // later changes.
            IsNetworkAvailable = _networkReachabilityService.IsNetworkAvailable;
            // Subscribes through a relay instead of a method of this object, so the service holds
            // only a weak reference to the view model; see ReachabilityRelay.
            _networkReachabilityService.ReachabilityChanged += new ReachabilityRelay(this, _networkReachabilityService).Handle;

            // Delivered on the main thread because the handler shows an alert.
            _noNetworkMessageToken = Messenger.SubscribeOnMainThread<NoNetworkErrorMessage>(HandleNoNetwork);
        }

        void HandleNoNetwork(NoNetworkErrorMessage message)
        {
            // The flag is static, so when several live view models receive the same message, only
            // the first shows an alert. The flag resets when the user dismisses the alert, through
            // the callback below.
            if (!_alertShowing)
            {
                _alertShowing = true;

                var userInteraction = Mvx.Resolve<IUserInteraction>();

                userInteraction.Alert(message.Message, () =>
                    {
                        _alertShowing = false;
                    }, "No connection", "OK");
            }
        }

        private void HandleReachabilityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Stored before raising the event so handlers of NetworkReachabilityChanged already
            // read the new value.
            IsNetworkAvailable = e.IsConnected;

            // Copied to a local so a handler removed between the null check and the call cannot
            // cause a null invocation.
            var handler = NetworkReachabilityChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Forwards the service's event to a view model it holds only weakly. Once that view model
        /// has been collected, the next event removes this handler from the service instead, which
        /// ends the relay's life.
        /// </summary>
        private sealed class ReachabilityRelay
        {
            private readonly WeakReference<BaseViewModel> _target;
            private readonly INetworkReachabilityService _service;

            public ReachabilityRelay(BaseViewModel target, INetworkReachabilityService service)
            {
                _target = new WeakReference<BaseViewModel>(target);
                _service = service;
            }

            public void Handle(object sender, ConnectivityChangedEventArgs e)
            {
                BaseViewModel target;
                if (_target.TryGetTarget(out target))
                    target.HandleReachabilityChanged(sender, e);
                else
                    _service.ReachabilityChanged -= Handle;
            }
        }

        /// <summary>
        /// Show the view model and clear all previous views from the stack (except maybe the tabbed view)
        /// </summary>
        protected void ClearStackAndShowViewModel<TViewModel>() where TViewModel : BaseViewModel
        {
            // The value is empty; the key itself is the marker, passed to ShowViewModel as the
            // presentation bundle for the presenter to act on.
            var dictionary = new Dictionary<string, string>
            {
                { "__CLEAR_STACK__", "" },
            };

            var bundle = new MvxBundle(dictionary);

            // No navigation parameter is passed, only the presentation bundle.
            ShowViewModel<TViewModel>(null, bundle);
        }

        /// <summary>
        /// Shows view with cross fade animation, passing object to view
        /// </summary>
        protected void FadeAndShowViewModel<TViewModel>(object navObject = null) where TViewModel : BaseViewModel
        {
            var dictionary = new Dictionary<string, string>
            {
                { "__FADE__", "" },
            };

            var bundle = new MvxBundle(dictionary);

            // navObject becomes the navigation parameter, while the bundle carries only the fade
            // marker.
            ShowViewModel<TViewModel>(navObject, bundle);
        }

        //we call this to show a view model when not on the current tab
        //so the navigation service will switch to the tab and show the page in one smooth animation
        //if on the current tab you should use ShowViewModel instead so we don't perform
        //pointless clear back stack commands
        protected void ShowViewModelSwitchingTab<TViewModel>(object parameterBundle = null) where TViewModel : BaseViewModel
        {
            var bundle = new MvxBundle(new Dictionary<string, string>
            {
                { "SWITCH_TAB", string.Empty },
            });

            // parameterBundle is the navigation parameter object; the switch-tab marker travels
            // separately as the presentation bundle.
            ShowViewModel<TViewModel>(parameterBundle, bundle);
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            // Every set, even to the same value, raises PropertyChanged and publishes a
            // VisibilityChanged message carrying this view model.
            set
            {
                _isHidden = value;
                RaisePropertyChanged(() => IsHidden);
                Messenger.Publish(new VisibilityChanged(this));
            }
        }

        public async Task<User> GetUserAsync()
        {
            return await UserService.GetCurrentUser();
        }

        public bool IsNetworkAvailable
        {
            get { return _isNetworkAvailable; }
            // Written only by the constructor and by reachability changes.
            private set
            {
                _isNetworkAvailable = value;
                RaisePropertyChanged(() => IsNetworkAvailable);
            }
        }

        private TaskScheduler _taskScheduler;
        private readonly INetworkReachabilityService _networkReachabilityService;

        public TaskScheduler TaskScheduler
        {
            // Falls back to TaskScheduler.Default on the first read when nothing was assigned;
            // assigning null restores that fallback on the next read.
            get { return _taskScheduler ?? (_taskScheduler = TaskScheduler.Default); }
            set { _taskScheduler = value; }
        }

        //=======================shortcut methods ==========================
        protected void PublishStandardErrorMessage()
        {
            Messenger.Publish(new ErrorRaisedMessage(this));
        }

        protected void LogException(Exception ex)
        {
            Messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
        }

        protected void HideActivityIndicator()
        {
            Messenger.Publish(new HideActivityIndicator(this));
        }

        //in case of errors where the app navigation is completely broken we can point the support person to the
        //message
        protected void ShowActivityIndicator(string message = "Loading details")
        {
            Messenger.Publish(new ShowActivityIndicator(this)
            {
                Message = message
            });
        }

        protected void ShowSuccessfullActivityCompleted(string message = "Done!")
        {
            // Resolved from the container on each call rather than injected like the messenger.
            var userInteraction = Mvx.Resolve<IUserInteraction>();
            userInteraction.ShowSuccessullActivityCompleted(message);
        }
    }
}
