/*
 * Shows the signed-in user's header values, all set together by ShowAccount from an account
 * record. Init shows the account stored on the device first, then replaces it with the server copy
 * through UpdateProfileInfoFromAPI, which raises FinishedLoadingHeader when done. Uploading a
 * photo raises ProfileImageStartUploading and ProfileImageFinishUploading around the request, and
 * a successful upload reloads the whole header from the server. Removing a photo clears the URL
 * locally instead of reloading. Failures are logged, and the upload and remove commands also
 * publish an error message for the user.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
    /// <summary>
    /// Header of the profile tab: the user's name, town, join date, totals and profile photo. The
    /// stored account is shown first, then the server copy replaces it.
    /// </summary>
    public class ProfileHeaderViewModel : BaseViewModel, IProfileHeaderViewModel
    {
        /// <summary>
        /// Supplies the stored account, the server account, and the profile image upload and
        /// removal calls.
        /// </summary>
        private readonly IAccountService _accountService;

        private string _name;
        private string _location;
        private string _joined;
        private string _profileImageUrl;
        private AmountWithCurrency _totalDonatedWithCurrency;
        private AmountWithCurrency _totalRaisedWithCurrency;
        private bool _showTotals;

        /// <summary>
        /// Both upload events are raised only once the network check passes; the finish event
        /// follows the try/catch, so it is raised after success, refusal or an exception alike.
        /// </summary>
        public event EventHandler ProfileImageFinishUploading;
        public event EventHandler ProfileImageStartUploading;
        /// <summary>
        /// Raised at the end of every UpdateProfileInfoFromAPI call, including the one inside a
        /// successful upload, so there it comes before ProfileImageFinishUploading.
        /// </summary>
        public event EventHandler FinishedLoadingHeader;

        public ProfileHeaderViewModel(IMvxMessenger messenger,
                                      IUserService userService,
                                      INetworkReachabilityService networkReachabilityService,
                                      IAccountService accountService)
            : base(messenger, userService, networkReachabilityService)
        {
            _accountService = accountService;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged(() => Name); }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; RaisePropertyChanged(() => Location); }
        }

        public string Joined
        {
            get { return _joined; }
            set { _joined = value; RaisePropertyChanged(() => Joined); }
        }

        public string ProfileImageUrl
        {
            get { return _profileImageUrl; }
            set { _profileImageUrl = value; RaisePropertyChanged(() => ProfileImageUrl); }
        }

        public AmountWithCurrency TotalDonatedWithCurrency
        {
            get { return _totalDonatedWithCurrency; }
            set { _totalDonatedWithCurrency = value; RaisePropertyChanged(() => TotalDonatedWithCurrency); }
        }

        public AmountWithCurrency TotalRaisedWithCurrency
        {
            get { return _totalRaisedWithCurrency; }
            set { _totalRaisedWithCurrency = value; RaisePropertyChanged(() => TotalRaisedWithCurrency); }
        }

        public bool ShowTotals
        {
            get { return _showTotals; }
            set { _showTotals = value; RaisePropertyChanged(() => ShowTotals); }
        }

        /// <summary>
        /// The view passes the encoded image bytes; the header reloads from the server afterwards
        /// so it shows the new photo's URL.
        /// </summary>
        public ICommand UploadProfileImageCommand
        {
            get
            {
                // Each read of the property builds a new command; the view passes the image bytes
                // as the command parameter.
                return new MvxCommand<byte[]>(async imageBytes =>
                {
                    // Returning here, before the start event, means an offline tap raises neither
                    // upload event.
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    ProfileImageStartUploading?.Invoke(this, EventArgs.Empty);
                    try
                    {
                        // A refused upload shows the server's own error title and text, not a
                        // fixed message.
                        var response = await _accountService.UploadProfileImageAsync(imageBytes);
                        if (response.Success)
                        {
                            Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.New_Profile_Image_Uploaded));
                            // Reloads the whole header, not only the photo, so the new image URL
                            // comes from the server.
                            await UpdateProfileInfoFromAPI();
                        }
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, response.ErrorTitle, response.ErrorText));
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        PublishStandardErrorMessage();
                    }
                    ProfileImageFinishUploading?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public ICommand UpdateProfileImageFromAPICommand
        {
            get
            {
                // Fetches the server account but changes only the image URL. There is no network
                // check and no message to the user, and an unsuccessful response leaves the
                // current URL as it is.
                return new MvxCommand(async () =>
                {
                    try
                    {
                        var response = await _accountService.GetAccountAsync();
                        if (response.Success)
                            ProfileImageUrl = response.Data.PrimaryProfileImageUrl;
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                });
            }
        }

        public ICommand RemoveProfileImageCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    if (!IsNetworkAvailable)
                    {
                        Messenger.Publish(new NoNetworkErrorMessage(this));
                        return;
                    }

                    // Published before the request, so the removal is counted even when it is
                    // refused or throws.
                    Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Profile_Image_Removed));
                    try
                    {
                        var response = await _accountService.RemoveProfileImageAsync();
                        if (response.Success)
                        {
                            // The photo is cleared here without reloading the account, so the
                            // other header values stay as they were.
                            ProfileImageUrl = null;
                            Messenger.Publish(new ProfileUpdatedMessage(this, true));
                        }
                        else
                            Messenger.Publish(new ErrorRaisedMessage(this, "Remove profile picture", "There was an error removing your profile picture."));
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        // An exception shows the same fixed message as a refused removal.
                        Messenger.Publish(new ErrorRaisedMessage(this, "Remove profile picture", "There was an error removing your profile picture."));
                    }
                });
            }
        }

        public async Task Init()
        {
            try
            {
                // The device copy lets the header fill in before any network call; a null result
                // just skips it.
                var account = await _accountService.GetAccountFromDBAsync();
                if (account != null)
                    ShowAccount(account);
            }
            catch (Exception e)
            {
                LogException(e);
            }

            // Runs even when the stored read threw or found nothing, so FinishedLoadingHeader is
            // always raised by Init.
            await UpdateProfileInfoFromAPI();
        }

        public async Task UpdateProfileInfoFromAPI()
        {
            try
            {
                var response = await _accountService.GetAccountAsync();
                // A successful response with no data is treated like a failure and leaves the
                // current values in place.
                if (response.Success && response.Data != null)
                    ShowAccount(response.Data);
            }
            catch (Exception e)
            {
                LogException(e);
            }

            // Raised after success, failure or a logged exception alike, so listeners can always
            // stop waiting.
            FinishedLoadingHeader?.Invoke(this, EventArgs.Empty);
        }

        private void ShowAccount(Account account)
        {
            Name = account.FullName;
            // Null when the account has no address.
            Location = account.Address?.TownOrCity;
            // Gives "Joined" followed by the full month name and four-digit year under the current
            // culture, or null when there is no join date.
            Joined = account.JoinDate.HasValue ? string.Format("Joined {0:MMMM yyyy}", account.JoinDate.Value) : null;
            ProfileImageUrl = account.PrimaryProfileImageUrl;
            TotalDonatedWithCurrency = account.TotalDonatedWithCurrency;
            TotalRaisedWithCurrency = account.TotalRaisedWithCurrency;
            // Both totals must be present; if either is missing, neither is shown.
            ShowTotals = account.TotalDonatedWithCurrency != null && account.TotalRaisedWithCurrency != null;
        }
    }
}
