/*
 * Holds a fundraising page's thank-you message for editing, after Init supplies the page short
 * name and the current text. Cancel and a successful save both publish an analytics event keyed by
 * the short name and a ThankYouMessageUpdatedMessage, then close. The save sends the text through
 * the fundraising service and passes on response.Data, the service's copy, rather than the typed
 * text. A failed or throwing save publishes the standard error and leaves the screen open.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Edits a page's thank-you message. The page options hear the outcome through
    /// ThankYouMessageUpdatedMessage, whose UpdatedMessage stays null when nothing changed.
    /// </summary>
    public class EditThankYouMessageViewModel : BaseViewModel, IEditThankYouMessage
    {
        private readonly IFundraisingService _fundraisingService;
        /// <summary>
        /// Set only by Init. It is the key for the update call and the value of every analytics
        /// "pageShortName" property here.
        /// </summary>
        private string _pageShortName;
        private string _thankYouMessage;

        public EditThankYouMessageViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService)
            : base(messenger, userService, networkReachabilityService)
        {
            _fundraisingService = fundraisingService;
        }

        public string ThankYouMessage
        {
            get { return _thankYouMessage; }
            set
            {
                _thankYouMessage = value;
                RaisePropertyChanged(() => ThankYouMessage);
            }
        }

        public ICommand Cancel
        {
            get
            {
                // A new command is built on each read of Cancel. No service call is made, so
                // nothing here can fail.
                return new MvxCommand(() =>
                {
                    var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Edit_Thank_You_Message_Cancelled);
                    analyticsEvent.EventProperties.Add("pageShortName", _pageShortName);
                    Messenger.Publish(analyticsEvent);
                    // Published with UpdatedMessage unset, which tells listeners the message did
                    // not change.
                    Messenger.Publish(new ThankYouMessageUpdatedMessage(this));
                    Close(this);
                });
            }
        }

        public ICommand SaveMessage
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Checked before the indicator is shown, so this early return has nothing to
                    // hide.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    ShowActivityIndicator(Strings.Saving_Changes);
                    try
                    {
                        // Sends the current ThankYouMessage, which the binding keeps in step with
                        // the view.
                        var response = await _fundraisingService.UpdateThankYouMessage(_pageShortName, ThankYouMessage);
                        if (response.Success)
                        {
                            var analyticsEvent = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Thank_You_Message_Updated);
                            analyticsEvent.EventProperties.Add("pageShortName", _pageShortName);
                            Messenger.Publish(analyticsEvent);
                            // Carries the text the service returned rather than ThankYouMessage,
                            // so listeners get the stored version.
                            Messenger.Publish(new ThankYouMessageUpdatedMessage(this) { UpdatedMessage = response.Data });
                            Close(this);
                        }
                        else
                            PublishStandardErrorMessage();
                    }
                    catch (Exception ex)
                    {
                        PublishStandardErrorMessage();
                        LogException(ex);
                    }
                    finally
                    {
                        // In finally, so the indicator is hidden after success, a refused save and
                        // an exception alike.
                        HideActivityIndicator();
                    }
                });
            }
        }

        /// <summary>
        /// Both values are navigation parameters. ThankYouMessage goes through its setter so the
        /// view is notified of the starting text.
        /// </summary>
        public void Init(string pageShortName, string thankYouMessage)
        {
            _pageShortName = pageShortName;
            ThankYouMessage = thankYouMessage;
        }
    }
}
