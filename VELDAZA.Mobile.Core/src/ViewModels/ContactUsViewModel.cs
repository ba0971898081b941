/*
 * Holds the address typed into a contact form and checks it again on every change. When the
 * address is valid, it passes it to the view through SendRequestFinished and sends nothing itself.
 * Init seeds Email, so validation has run before either command is used. Both commands publish an
 * analytics message, and only the dismiss command closes the view model.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels
{
    /// <summary>
    /// Contact-us form shown after a failed Facebook login. The core has no support-request
    /// service: once the e-mail is valid, SendRequestFinished hands it to the view, which files the
    /// request through the platform's help desk.
    /// </summary>
    public class ContactUsViewModel : BaseViewModel, IContactUsViewModel
    {
        string _email;
        bool _isEmailValid;

        public event EventHandler<string> SendRequestFinished;

        public ContactUsViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService)
            : base(messenger, userService, networkReachabilityService)
        {
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(() => Email);
                // IsEmailValid is recomputed from the new value on every set, so it never lags
                // behind Email. A null or empty value fails before the regex is reached, which
                // keeps IsMatch from being called on null.
                IsEmailValid = !string.IsNullOrEmpty(_email) && Regexes.Email.IsMatch(_email);
            }
        }

        public bool IsEmailValid
        {
            get { return _isEmailValid; }
            set { _isEmailValid = value; RaisePropertyChanged(() => IsEmailValid); }
        }

        public ICommand DismissContactUsCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.ContactUs_Dismissed));
                    Close(this);
                });
            }
        }

        public ICommand SendRequestCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // A tap with an invalid address does nothing: it sends no analytics and raises
                    // no event.
                    if (!IsEmailValid)
                        return;

                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Send_Support_Request_Tapped));
                    SendRequestFinished?.Invoke(this, Email);
                });
            }
        }

        /// <summary>
        /// Runs with the navigation parameter. Going through the Email setter means IsEmailValid
        /// already reflects the passed address.
        /// </summary>
        public void Init(string email)
        {
            Email = email;
        }
    }
}
