/*
 * Holds the email address for the password-reset screen, which Init fills in from the navigation
 * parameter. It also offers a dismiss command that reports that email to analytics and then closes
 * the view model.
 */
using System.Windows.Input;
using VELDAZA.Mobile.Core.Messages;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel, IForgotPasswordViewModel
    {
        private string email;
        
        public ForgotPasswordViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService) : base(messenger, userService, networkReachabilityService)
        {
        }

        public string Email
        {
            get
            {
                return email;
            }

            set
            {
                email = value;
                // Raising the change lets bound views pick up the value whether it was set by Init
                // or typed on the screen.
                RaisePropertyChanged(() => Email);
            }
        }

        public ICommand Dismiss
        {
            get
            {
                return new MvxCommand(() =>
                {
                    AnalyticsEventMessage ev = new AnalyticsEventMessage(this, AnalyticsEvent.Reset_Password_Screen_Dismissed);
                    // The email as it stands at dismissal, including any edits, goes into the
                    // event. The event is published before the view model closes itself.
                    ev.EventProperties.Add("email", Email);
                    this.Messenger.Publish(ev);
                    this.Close(this);
                });
            }
        }

        public void Init(string email)
        {
            Email = email;
        }
    }
}
