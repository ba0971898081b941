/*
 * Carries a URL and a flag for whether the view should show a close button, both set once by Init
 * during navigation, plus a command that closes this view model.
 */
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class JGWebViewModel : BaseViewModel, IJGWebViewModel
    {
        public JGWebViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService) : base(messenger, userService, networkReachabilityService)
        {}

        public string Url { get; set; }

        public ICommand Close
        {
            get{ return new MvxCommand(() => base.Close(this)); }
        }

        public bool RequiresCloseButton { get; set; }

        /// <summary>
        /// requiresCloseButton defaults to true, so callers that pass only a URL get a close
        /// button.
        /// </summary>
        public void Init(string url, bool requiresCloseButton = true)
        {
            this.RequiresCloseButton = requiresCloseButton;
            this.Url = url;
        }
    }
}
