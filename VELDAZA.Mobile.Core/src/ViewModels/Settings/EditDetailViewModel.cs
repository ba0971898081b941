/*
 * Init takes the value to edit, an optional pattern and its error text. Each change to Detail
 * recomputes CanSaveChanges, which is true only when the text is not empty and differs from the
 * value passed to Init. Save checks the pattern, then publishes EditDetailFinishedMessage with the
 * new value; Dismiss publishes it with Edited set to false. The editor closes itself only when the
 * network is available.
 */
using System.Text.RegularExpressions;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
    /// <summary>
    /// Edits one value for the screen that opened it and hands the result back through
    /// EditDetailFinishedMessage; the opener saves it. Only a changed value that matches the
    /// caller's pattern can be saved.
    /// </summary>
    public class EditDetailViewModel : BaseViewModel, IEditDetailViewModel
    {
        string _title;
        string _detail;
        /// <summary>
        /// The value passed to Init; saving stays disabled while Detail equals it.
        /// </summary>
        string _originalDetail;
        bool _canSaveChanges;
        /// <summary>
        /// Null when no pattern was given, which skips the check.
        /// </summary>
        Regex _validation;
        string _validationErrorMessage;

        public EditDetailViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService)
            : base(messenger, userService, networkReachabilityService)
        {
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged(() => Title); }
        }

        public string Detail
        {
            get { return _detail; }
            set
            {
                _detail = value;
                RaisePropertyChanged(() => Detail);
                // For example, if Init passed "Leeds", typing "Leeds" again or clearing the text
                // gives false, while "York" gives true.
                CanSaveChanges = _detail != _originalDetail && !string.IsNullOrEmpty(_detail);
            }
        }

        public bool CanSaveChanges
        {
            get { return _canSaveChanges; }
            set { _canSaveChanges = value; RaisePropertyChanged(() => CanSaveChanges); }
        }

        public ICommand DismissEditDetailCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // The opener is told nothing changed before the editor closes.
                    Messenger.Publish(new EditDetailFinishedMessage(this) { Edited = false });
                    Close(this);
                });
            }
        }

        public ICommand SaveChangesCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (!CanSaveChanges)
                        return;

                    // IsMatch succeeds when the pattern matches anywhere in the text, so only a
                    // pattern anchored with ^ and $ checks the whole value.
                    if (_validation != null && !_validation.IsMatch(Detail))
                    {
                        // The screen's title is the heading, with the error text the caller
                        // supplied to Init.
                        Messenger.Publish(new ErrorRaisedMessage(this, Title, _validationErrorMessage));
                        return;
                    }

                    // The opener keeps its subscription while offline, so the editor stays open for
                    // another try.
                    Messenger.Publish(new EditDetailFinishedMessage(this) { Edited = true, NewValue = Detail });
                    if (IsNetworkAvailable)
                        Close(this);
                });
            }
        }

        public void Init(string title, string detail, string validationRegex, string validationErrorMessage)
        {
            // Must be set before Detail below, so that the Detail setter compares against it and
            // saving starts disabled.
            _originalDetail = detail;
            // An invalid pattern makes the Regex constructor throw here, in Init.
            _validation = string.IsNullOrEmpty(validationRegex) ? null : new Regex(validationRegex);
            _validationErrorMessage = validationErrorMessage;
            Title = title;
            Detail = detail;
        }
    }
}
