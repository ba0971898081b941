namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    using Extensions;
    using VELDAZA.Mobile.Core.Messages;
    using VELDAZA.Mobile.Core.Messages.UI;
    using VELDAZA.Mobile.Core.Services.Interfaces;
    using Models;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using MvvmCross.Plugins.Messenger;
    using Services;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Helpers;
    using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
    using VELDAZA.Mobile.Core.Models.Responses;

    /// <summary>
    /// The File contains the PageOptions view model, containing commands and properties 
    /// that will allow the view and the app to carry out the actions associated
    /// with the page options.
    /// When activated it will receive a reference to the Fundraising page for which the options will be
    /// displayed.
    /// The options cover options like extending the page end date, closing the page, etc.
    /// </summary>
    public class FundraisingPageOptionsViewModel : BaseViewModel, IFundraisingPageOptionsViewModel
    {
        /// <summary>
        /// The page's own fields are read and written directly, so changes made here are reported
        /// back to the caller only through the message published on dismiss.
        /// </summary>
        private readonly IFundraisingService _fundraisingService;
        private ISerializationHelper _serializationHelper;
        /// <summary>
        /// Set when an edited thank-you message is accepted; the dismiss message does not read it.
        /// </summary>
        private bool thankYouMessageUpdated;
        /// <summary>
        /// Also set when the page is closed, so the dismiss message carries the new expiry date in
        /// that case too.
        /// </summary>
        private bool pageExtended = false;
        private bool offLineAmountUpdated;

        /// <summary>
        /// Token used to unsubscribe from the edit thank you callback used when you eit the 
        /// thank you message from the settings
        /// </summary>
        private MvxSubscriptionToken thankYouMessageUpdatedToken;
        /// <summary>
        /// Raised when an attempt has been made to extend the page
        /// </summary>
        public event EventHandler FinishedExtendingPage;
        /// <summary>
        /// Raised when an attempt has been made to update the offline amount
        /// </summary>
        public event EventHandler FinishedUpdatingOfflineAmount;

        /// <summary>
        /// Raised when an attempt has been made to delete the page.
        /// </summary>
        public event EventHandler FinishedDeletingPage;

        /// <summary>
        /// The fundraising page
        /// </summary>
        private FundraisingPageDetails fundraisingPage;

        /// <summary>
        /// The thank you message
        /// </summary>
        private string thankYouMessage;

        /// <summary>
        /// Creates the page options view model.
        /// </summary>
        /// <param name="messenger"></param>
        /// <param name="userService"></param>
        /// <param name="networkReachabilityService"></param>
        /// <param name="fundraisingService"></param>
        /// <param name="serializationHelper"></param>
        public FundraisingPageOptionsViewModel(
            IMvxMessenger messenger,
            IUserService userService,
            INetworkReachabilityService networkReachabilityService,
            IFundraisingService fundraisingService,
            ISerializationHelper serializationHelper
            ) : base(messenger, userService, networkReachabilityService)
        {
            _serializationHelper = serializationHelper;
            _fundraisingService = fundraisingService;
        }

        /// <summary>
        /// Retrieve and set the fundraising page with the UI rebinds to the correct pages
        /// </summary>
        public FundraisingPageDetails FundraisingPage
        {
            // Null until Init has deserialised the page, so bindings that read the derived
            // properties before then will throw.
            get { return fundraisingPage; }
            set {
                fundraisingPage = value;
                RaisePropertyChanged(() => FundraisingPage);
                RaisePropertyChanged(() => ThankYouMessage);
                RaisePropertyChanged(() => AmountRaisedOfflineWithCurrency);
                RaisePropertyChanged(() => AmountRaisedOffline);
            }
        }

        /// <summary>
        /// Gets or sets the thank you message.
        /// </summary>
        /// <value>The thank you message.</value>
        public string ThankYouMessage
        {
            get { return thankYouMessage; }
            set
            {
                thankYouMessage = value;
                RaisePropertyChanged(() => ThankYouMessage);
            }
        }

        /// <summary>
        /// Retrieves the page expiry date
        /// </summary>
        public string ExpiryDate
        {
            get
            {
                // The "d" format uses the current culture's short date pattern, so the text
                // differs by device locale.
                return FundraisingPage.ExpiryDate.ToString("d");
            }
        }

        /// <summary>
        /// Is true if the page has expired, this is either when it has reached the expiry date, or the page is closed.
        /// </summary>
        public bool IsPageExpired
        {
            get
            {
                // Only the date part of the expiry is compared, so a page expiring today still
                // counts as live until tomorrow unless its status is not Active.
                if(FundraisingPage.ExpiryDate.Date < DateTime.Today || fundraisingPage.Status != FundraisingPageStatus.Active)
                    return true;
                else
                    return false;
            }
        }


        /// <summary>
        /// Snapshot of the last preferences known to match the server, used to roll back the
        /// switches when an update fails.
        /// </summary>
        private NotificationPreferences _unmodifiedNotificationPreferences;
        /// <summary>
        /// Gets or sets a modified copy of the notification preferences received from SGA.
        /// 
        /// Changes to this object are made as the user toggles the switches on and off,
        /// these are sent to SGA once they have finished setting them up.
        /// 
        /// The consistency of the data can only be guaranteed if the user is online, this
        /// is because if they are offline, as they are toggled, we do not sent them to
        /// SGA to update them, so if we were updating it, then the user might be in a state where
        /// they toggle it, but that change cannot be updated to SGA.  Therefore the user
        /// is forced to be online in order to toggle these settings.
        /// </summary>
        private NotificationPreferences _notificationPreferences;

        /// <summary>
        /// Retrieve the amount of offline donations collected for the view to display.
        /// </summary>
        public string AmountRaisedOfflineWithCurrency
        {
            get
            {
               // "F" gives two decimal places in the current culture, e.g. a symbol of "£" and
               // 12.5 give "£12.50"; the symbol is prepended with no space.
               return fundraisingPage.CurrencySymbol + fundraisingPage.TotalRaisedOffline.ToString("F");
            }
        }

        /// <summary>
        /// Retrieve the amount of offline donations collected for the view to display.
        /// </summary>
        public string AmountRaisedOffline
        {
            get
            {
                return fundraisingPage.TotalRaisedOffline.ToString("F");
            }
        }

        /// <summary>
        /// Gets or sets the notification preferences.
        /// </summary>
        /// <value>The notification preferences.</value>
        public NotificationPreferences NotificationPreferences
        {
            get
            {
                return _notificationPreferences;
            }
            set
            {
                _notificationPreferences = value;
                RaisePropertyChanged(() => NotificationPreferences);
            }
        }

        /// <summary>
        /// Retrieve the command that will dismiss the page options.
        /// </summary>
        public ICommand Dismiss
        {
            // A new command is built on every read of the property, so views should read it once
            // and keep it.
            get { return new MvxCommand(() =>
            {
                // Only the fields that actually changed are filled in, so listeners can tell an
                // unchanged expiry or offline amount from a changed one.
                FundraisingPageOptionsUpdatedMessage msg = new FundraisingPageOptionsUpdatedMessage(this){ PageShortName = this.FundraisingPage.PageShortName };
                if (this.pageExtended)
                {
                    msg.UpdatedExpiryDate = FundraisingPage.ExpiryDate;
                }
                if (this.offLineAmountUpdated)
                {
                    msg.UpdatedAmountRasiedOffline = FundraisingPage.TotalRaisedOffline;
                }
                Messenger.Publish(msg);

                // Publishing must happen before closing so listeners receive the update while this
                // view model is still current.
                Close(this); 
            }
            );
            }
        }

        /// <summary>
        /// Retrieve the command that will extend the page by a period.
        /// </summary>
        public ICommand ExtendPageByPeriod
        {
            get
            {
                return new MvxCommand<ExtensionPeriod>(async (period) =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // An expired or closed page is extended from today rather than from its old
                    // expiry, e.g. a page that expired last month extended by a week ends seven
                    // days from today.
                    DateTime initialDate = this.IsPageExpired ? DateTime.Today : fundraisingPage.ExpiryDate;
                    DateTime expiryDate;

                    switch (period)
                    {
                        case ExtensionPeriod.Week:
                            expiryDate = initialDate.AddDays(7);
                            break;
                        case ExtensionPeriod.Month:
                            // AddMonths clamps to the last valid day, so 31 January plus one month
                            // becomes 28 or 29 February.
                            expiryDate = initialDate.AddMonths(1);
                            break;
                        case ExtensionPeriod.Year:
                            expiryDate = initialDate.AddYears(1);
                            break;
                        default:
                            // An unrecognised period leaves the date unchanged, which still sends
                            // an update request with the current start date.
                            expiryDate = initialDate;
                            break;
                    }

                    try
                    {
                        // The period name goes into the analytics event as the extension period.
                        await UpdatePageExpiryDate(expiryDate, period.ToString());
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex);
                    }
                }
                );
            }
        }


        /// <summary>
        /// Retrieve the command that will extend the page to a specific date.
        /// </summary>
        public ICommand ExtendPageByDate
        {
            get
            {
                return new MvxCommand<DateTime>(async (expiryDate) =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    try
                    {
                        await UpdatePageExpiryDate(expiryDate, ExtensionPeriod.SpecificDate.ToString());
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex);
                    }
                }
                );
                }
        }

        /// <summary>
        /// Retrieve a command that will close the page.
        /// 
        /// Once closed, the expiry date is set to today.
        /// </summary>
        public ICommand ClosePageCommand
        {
            get {
                return new MvxCommand(
                    async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    try
                    {
                        // The service is asked to close the page; the local model is only changed
                        // when it reports success.
                        var serviceResponse = await _fundraisingService.ClosePage(this.fundraisingPage.PageShortName);

                        if (serviceResponse.Success)
                        {
                            // Closing is reported through the same expiry-date path as an
                            // extension, so the dismiss message sends today's date as the new
                            // expiry.
                            FundraisingPage.ExpiryDate = DateTime.Today;
                            this.fundraisingPage.Status = FundraisingPageStatus.Completed;
                            RaisePropertyChanged(() => this.ExpiryDate);
                            RaisePropertyChanged(() => this.IsPageExpired);
                            pageExtended = true;
                            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Closed);
                            analyticsMessage.EventProperties["pageShortName"] = this.fundraisingPage.PageShortName;
                            Messenger.Publish(analyticsMessage);
                        }
                        else
                            this.PublishStandardErrorMessage();

                    }
                    catch (Exception ex)
                    {
                        this.PublishStandardErrorMessage();
                        this.LogException(ex);
                    }
                    finally
                    {
                        // Raised whether closing succeeded, failed or threw, so the view can
                        // always stop its progress indicator.
                        FinishedExtendingPage?.Invoke(this, EventArgs.Empty);
                    }
                    }
                );
                }
        }

        /// <summary>
        /// Perform deletion of the page.
        /// </summary>
        public ICommand DeletePage
        {
            get {
                return new MvxCommand(
                    async () =>
                    {
                        try
                        {
                            // The network check sits inside the try, but its early return skips
                            // FinishedDeletingPage, so a view waiting on that event is not told.
                            if (!IsNetworkAvailable)
                            {
                                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                                return;
                            }

                            var serviceResponse = await _fundraisingService.DeletePage(this.FundraisingPage.PageShortName);

                            if (serviceResponse.Success)
                            {
                                var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Cancelled);
                                analyticsMessage.EventProperties["pageShortName"] = this.fundraisingPage.PageShortName;
                                Messenger.Publish(analyticsMessage);

                                // On success the view model closes instead of raising
                                // FinishedDeletingPage, and listeners learn of the deletion from
                                // the PageDeleted flag.
                                Messenger.Publish(
                                    new Messages.UI.Fundraising.FundraisingPageOptionsUpdatedMessage(this)
                                    {
                                        PageShortName = this.FundraisingPage.PageShortName,
                                        PageDeleted = true
                                    }
                                );

                                Close(this);
                            }
                            else
                            {
                                this.PublishStandardErrorMessage();

                                if(FinishedDeletingPage != null)
                                {
                                    FinishedDeletingPage(this, EventArgs.Empty);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            this.PublishStandardErrorMessage();
                            if (FinishedDeletingPage != null)
                            {
                                FinishedDeletingPage(this, EventArgs.Empty);
                            }
                        }
                    }
                );
                }
        }

        /// <summary>
        /// Retrieve a command to start the edit thank you message 
        /// from the options and start the navigation off to the edit thank
        /// you message screen.
        /// </summary>
        public ICommand EditThankYouMessage
        {
            get {
                return new MvxCommand(() => {
                    // The subscription is made each time the command runs; it is only removed once
                    // an update message arrives while online.
                    thankYouMessageUpdatedToken = Messenger.Subscribe<ThankYouMessageUpdatedMessage>(HandleThankYouMessageUpdated);
                    ShowViewModel<EditThankYouMessageViewModel>(new { pageShortName = FundraisingPage.PageShortName, thankYouMessage = ThankYouMessage });
                }
                );
                }
        }

        /// <summary>
        /// Handles the updated thank you message returned from the edit thank
        /// you message screen.
        /// </summary>
        /// <param name="message">Message.</param>
        private void HandleThankYouMessageUpdated(ThankYouMessageUpdatedMessage message)
        {
            // When offline the message is dropped and the subscription stays, so a later message
            // can still be handled.
            if (!IsNetworkAvailable)
            {
                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                return;
            }

            Messenger.Unsubscribe<ThankYouMessageUpdatedMessage>(thankYouMessageUpdatedToken);
            // A null message means no change was made, and the current text is kept.
            if(message.UpdatedMessage != null)
            {
                thankYouMessageUpdated = true;
                ThankYouMessage = message.UpdatedMessage;
            }
        }

        /// <summary>
        /// Method that allows the setting of the Fundraising page passed in to the view model
        /// when it was activated, and that will kick off the API communication to retrieve the 
        /// thank you message and notification preferences
        /// </summary>
        /// <param name="fundraisingPage">Fundraising page.</param>
        /// <returns></returns>
        public async void Init(string fundraisingPage)
        {
            try
            {

                this.FundraisingPage = _serializationHelper.DeserializeObject<FundraisingPageDetails>(fundraisingPage);

                if (!IsNetworkAvailable)
                {
                    Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                    return;
                }

                var thankYouMessageTask = _fundraisingService.GetThankYouMessage(this.FundraisingPage.PageShortName);

                // A failed response leaves the thank-you message null without any error shown to
                // the user.
                ServiceResponse<string> thankYouMessageRepsonse = await thankYouMessageTask;

                if (thankYouMessageRepsonse.Success)
                    this.ThankYouMessage = thankYouMessageRepsonse.Data;

                // Runs after the thank-you request finishes, so the two calls are made one after
                // the other.
                await GetNotificationPreferences();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

        }

        /// <summary>
        /// Retrieve the notification preferences for the fundraising page.
        /// </summary>
        /// <returns>The notification preferences.</returns>
        private async Task GetNotificationPreferences()
        {
            var notificationsTask = _fundraisingService.GetNotificationPreferences(this.FundraisingPage.PageShortName);

            ServiceResponse<NotificationPreferences> notificationsResponse = await notificationsTask;

            if (notificationsResponse.Success)
            {
                this.NotificationPreferences = notificationsResponse.Data;
                // A copy is stored rather than the same instance, so toggles on the bound object
                // do not change the rollback snapshot.
                this.CopyToUnmodifiedNotificationPreferences(NotificationPreferences);
            }

        }

        /// <summary>
        /// Copies to unmodified notification preferences.
        /// 
        /// This is done after a successful update with the API and a case where we need to roll back any changes that
        /// a user has made to them.
        /// </summary>
        /// <param name="notificationPreferences">Notification preferences.</param>
        private void CopyToUnmodifiedNotificationPreferences(NotificationPreferences notificationPreferences)
        {
            if (notificationPreferences != null)
            {
                _unmodifiedNotificationPreferences = new NotificationPreferences
                {
                    DonationAlerts = notificationPreferences.DonationAlerts,
                    FundraisingTips = notificationPreferences.FundraisingTips,
                    RegularUpdates = notificationPreferences.RegularUpdates
                };
            }
        }

        /// <summary>
        /// Copies the given preferences into the notification preferences.
        /// 
        /// This is done when an update with the API fails and we need to roll back any changes that
        /// a user has made to them.
        /// </summary>
        /// <param name="notificationPreferences">Notification preferences.</param>
        private void CopyTodNotificationPreferences(NotificationPreferences notificationPreferences)
        {
            if (notificationPreferences != null)
            {
                // A new object is assigned so the property change fires and the switches rebind to
                // the restored values.
                NotificationPreferences = new NotificationPreferences
                {
                    DonationAlerts = notificationPreferences.DonationAlerts,
                    FundraisingTips = notificationPreferences.FundraisingTips,
                    RegularUpdates = notificationPreferences.RegularUpdates
                };
            }
        }

        /// <summary>
        /// Retrieve the command to update the notification preferences
        /// for this page.
        /// </summary>
        public ICommand UpdateNotificationPreferences
        {
            get
            {
                return new MvxCommand<NotificationPreferences>(async (preferences) =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                        return;
                    }

                    // An exception from the service is caught below and handled like a failed
                    // response.
                    try
                    {
                        var response = await _fundraisingService.UpdateNotificationPreferences(FundraisingPage.PageShortName, preferences);

                        if (response.Success)
                        {
                            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Email_Notification_Preferences_Updated);
                            analyticsMessage.EventProperties["pageShortName"] = this.fundraisingPage.PageShortName;
                            analyticsMessage.EventProperties["DonationAlerts"] = preferences.DonationAlerts.ToString();
                            analyticsMessage.EventProperties["FundraisingTips"] = preferences.FundraisingTips.ToString();
                            analyticsMessage.EventProperties["RegularUpdates"] = preferences.RegularUpdates.ToString();
                            Messenger.Publish(analyticsMessage);

                            // The bound object, not the argument, becomes the new snapshot, so both
                            // are expected to hold the same values.
                            CopyToUnmodifiedNotificationPreferences(NotificationPreferences);
                        }
                        else
                        {
                            Messenger.Publish(new ErrorRaisedMessage(this));
                            // Does nothing if preferences were never loaded, because the snapshot is
                            // then null.
                            CopyTodNotificationPreferences(_unmodifiedNotificationPreferences);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex);
                        Messenger.Publish(new ErrorRaisedMessage(this));
                        CopyTodNotificationPreferences(_unmodifiedNotificationPreferences);
                    }
                }
                );
            }
        }

        /// <summary>
        /// Updates the expiry date for the page in the view model locally and with the API.
        /// </summary>
        /// <returns>The page expiry date.</returns>
        /// <param name="expiryDate">Expiry date.</param>
        private async Task UpdatePageExpiryDate(DateTime expiryDate, string period = "")
        {
            // The expiry is never set before the event date; an earlier requested date is raised
            // to the event date before sending.
            if (expiryDate < fundraisingPage.EventDate)
                expiryDate = fundraisingPage.EventDate;
            try
            {
                var serviceResponse = await _fundraisingService.ExtendPage(this.fundraisingPage.PageShortName, expiryDate);

                if (serviceResponse.Success)
                {
                    // The date the service returns is used rather than the requested one, since
                    // the server may adjust it.
                    FundraisingPage.ExpiryDate = serviceResponse.Data;
                    RaisePropertyChanged(() => ExpiryDate);
                    pageExtended = true;

                    var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Expiry_Date_Extended);
                    analyticsMessage.EventProperties["pageShortName"] = this.fundraisingPage.PageShortName;

                    if (!period.IsNullOrEmpty())
                        analyticsMessage.EventProperties["extensionPeriod"] = period;

                    Messenger.Publish(analyticsMessage);
                }
                else
                    this.PublishStandardErrorMessage();

            }
            catch (Exception ex)
            {
                this.PublishStandardErrorMessage();
                this.LogException(ex);
            }
            finally
            {
                // Raised on every outcome so the view can always end its waiting state.
                FinishedExtendingPage?.Invoke(this, EventArgs.Empty);
            }
        }

        public ICommand BeginEditingOfflineAmount
        {
            get
            {
                return new MvxCommand(() => {
                    AnalyticsEventMessage analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Settings_Edit_Offline_Amount_Tapped);
                    analyticsMessage.EventProperties["pageShortName"] = fundraisingPage.PageShortName;
                    Messenger.Publish(analyticsMessage);
                });
            }
        }

        public ICommand UpdateOfflineAmount
        {
            get {
                return new MvxCommand<decimal>(async (amount) =>
                { 
                    try
                    {
                        if (!IsNetworkAvailable)
                        {
                            Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                            return;
                        }

                        var serviceResponse = await _fundraisingService.UpdateOfflineAmount(fundraisingPage.PageShortName, amount);

                        if (serviceResponse.Success)
                        {
                            // The total the service returns is stored, so the display shows the
                            // server's value, which may differ from the amount entered.
                            FundraisingPage.TotalRaisedOffline = serviceResponse.Data;
                            RaisePropertyChanged(() => AmountRaisedOffline);
                            RaisePropertyChanged(() => AmountRaisedOfflineWithCurrency);
                            offLineAmountUpdated = true;

                            var analyticsMessage = new AnalyticsEventMessage(this, AnalyticsEvent.Fundraising_Page_Amount_Raised_Offline_Updated);
                            analyticsMessage.EventProperties["pageShortName"] = fundraisingPage.PageShortName;
                            Messenger.Publish(analyticsMessage);
                        }
                        else
                        {
                            this.PublishStandardErrorMessage();
                        }
                    }
                    catch (Exception)
                    {
                        this.PublishStandardErrorMessage();
                    }
                    finally
                    {
                        // Raised on success, failure or exception, but not when offline, because
                        // that return happens before the try block it belongs to.
                        FinishedUpdatingOfflineAmount?.Invoke(this, EventArgs.Empty);
                    }
                    
                });
            }
        }
    }
}
