namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Collections.Generic;
    using VELDAZA.Mobile.Core.Configuration;
    using VELDAZA.Mobile.Core.Messages;
    using VELDAZA.Mobile.Core.Messages.UI;
    using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
    using VELDAZA.Mobile.Core.Services.Interfaces;
    using VELDAZA.Mobile.Core.ThreadsafeCollections;
    using VELDAZA.Mobile.Core.ViewModels.Profile;
    using MvvmCross.Plugins.Messenger;
    using Services;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using MvvmCross.Core.ViewModels;

    /// <summary>
    /// The file contains the Profile View model that has commands and properties
    /// to power the Profile View contained in the menu.
    /// 
    /// This class is responsible for coordinating updates to the profile header 
    /// (Header View)and also updating the list of pages and donations.
    /// 
    /// It is primarily the view model for the list view in the user profile tab.
    /// </summary>
    public class ProfileViewModel : BaseViewModel, IProfileViewModel
    {
        /// <summary>
        /// Tokens are kept in fields because the messenger holds subscribers weakly, and dropping
        /// the tokens would end the subscriptions.
        /// </summary>
        MvxSubscriptionToken _pageCreatedToken;
        MvxSubscriptionToken _profileUpdatedToken;

        private IProfileHeaderViewModel _profileHeaderViewModel;
        private IPagesAndDonationsViewModel _pagesAndDonationsViewModel;

        public event EventHandler DataRefreshComplete;

        /// <summary>
        /// Gets or sets the profile header view model
        /// </summary>
        /// <value>The profile header view model.</value>
        public IProfileHeaderViewModel ProfileHeaderViewModel
        {
            get
            {
                return _profileHeaderViewModel;
            }

            set
            {
                _profileHeaderViewModel = value;
                RaisePropertyChanged(() => ProfileHeaderViewModel);
                // The list is rebuilt from the child view models, so replacing either child must
                // also refresh the list.
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        /// <summary>
        /// Gets or sets the pages and donations view model.
        /// </summary>
        /// <value>The pages and donations view model.</value>
        public IPagesAndDonationsViewModel PagesAndDonationsViewModel
        {
            get
            {
                return _pagesAndDonationsViewModel;
            }

            set
            {
                _pagesAndDonationsViewModel = value;
                RaisePropertyChanged(() => PagesAndDonationsViewModel);
                RaisePropertyChanged(() => ItemsSource);
            }
        }

        /// <summary>
        /// Retrieve the command that will refresh the profile, pages and donations
        /// from the API Service.
        /// </summary>
        public ICommand RefreshProfileScreenDataCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    try
                    {
                        // All three requests start at once; if any fails, WhenAll throws and the
                        // exception is logged before DataRefreshComplete is raised, so the view's
                        // refresh indicator is turned off.
                        var updates = new List<Task>
                        {
                            ProfileHeaderViewModel.UpdateProfileInfoFromAPI(),
                            PagesAndDonationsViewModel.UpdatePagesFromAPI(),
                            PagesAndDonationsViewModel.UpdateDonationListFromAPI()
                        };

                        await Task.WhenAll(updates);
                    }
                    catch (Exception ex)
                    {
                        this.LogException(ex);
                    }
                    DataRefreshComplete?.Invoke(this, EventArgs.Empty);
                }
                );
            }
        }


        /// <summary>
        /// Creates the profile view model with its profile header and its
        /// pages and donations view models.
        /// </summary>
        /// <param name="messenger"></param>
        /// <param name="userService"></param>
        /// <param name="networkReachabilityService"></param>
        /// <param name="fundraisingService"></param>
        /// <param name="crowdfundingViewModel"></param>
        /// <param name="accountService"></param>
        /// <param name="config"></param>
        public ProfileViewModel(
            IMvxMessenger messenger,
            IUserService userService,
            INetworkReachabilityService networkReachabilityService,
            IFundraisingService fundraisingService,
            ICrowdfundingService crowdfundingViewModel,
            IAccountService accountService,
            IEnvironmentConfigurationSettings config
            ) : base(messenger, userService, networkReachabilityService)
        {
            // The child view models are created here rather than injected, and they share this
            // view model's services.
            this._profileHeaderViewModel = new ProfileHeaderViewModel(messenger, userService, networkReachabilityService, accountService);
            this._pagesAndDonationsViewModel = new PagesAndDonationsViewModel(messenger, userService, networkReachabilityService, accountService, fundraisingService, crowdfundingViewModel, config);
            this._pageCreatedToken = messenger.Subscribe<FundraisingPageCreatedMessage>(this.HandleFundraisingPageCreated);
            _profileUpdatedToken = messenger.Subscribe<ProfileUpdatedMessage>(HandleProfileUpdated);
            // The list is built from the children, so each refresh announces it afresh.
            DataRefreshComplete += (sender, e) => RaisePropertyChanged(() => ItemsSource);

        }

        /// <summary>
        /// Initialise the child view models.
        /// </summary>
        /// <returns></returns>
        public async Task Init()
        {
            // The child Init calls are neither awaited nor returned, so this method completes
            // before they finish.
            this.ProfileHeaderViewModel.Init();
            this.PagesAndDonationsViewModel.Init();
        }

        /// <summary>
        /// Refresh the Page and Donation List so that it may show
        /// a new page
        /// </summary>
        /// <param name="msg"></param>
        private async void HandleFundraisingPageCreated(FundraisingPageCreatedMessage msg)
        {
            try
            {
                await this.PagesAndDonationsViewModel.UpdatePagesFromAPI();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            DataRefreshComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refresh, after the profile has been updated.
        /// </summary>
        /// <param name="msg"></param>
        private async void HandleProfileUpdated(ProfileUpdatedMessage msg)
        {
            // The image refresh runs as a command without being awaited, so it may still be
            // running when DataRefreshComplete is raised.
            ProfileHeaderViewModel.UpdateProfileImageFromAPICommand.Execute(null);

            try
            {
                await ProfileHeaderViewModel.UpdateProfileInfoFromAPI();
            }
            catch (Exception ex)
            {
                this.LogException(ex);
            }

            DataRefreshComplete?.Invoke(this, EventArgs.Empty);
        }

        private ProfileViewModelContext _profileViewModelContext;

        /// <summary>
        /// Gets or sets the profile view model context,
        /// owing to the ability to select the Donations and Pages list
        /// 
        /// When set, it notifies the list so that it
        /// will display the correct data.
        /// </summary>
        /// <value>The profile view model context.</value>
        public ProfileViewModelContext ProfileViewModelContext
        {
            get
            {
                return _profileViewModelContext;
            }

            set
            {
                _profileViewModelContext = value;
                // Only the list is notified; no change event is raised for the context property
                // itself.
                RaisePropertyChanged(() => ItemsSource);   
            }
        }


        /// <summary>
        /// The items shown in the profile list for the current context.
        /// </summary>
        /// <value> The items source that is bound to the
        /// profile list so that the profile items can be
        /// rendered.</value>
        public ObservableCollection<MvvmCross.Core.ViewModels.MvxViewModel> ItemsSource
        {
            // A fresh collection is built on every read, so bindings get a new instance each time
            // the list is notified rather than in-place updates.
            get
            {
                ThreadSafeList<MvxViewModel> profileItems = new ThreadSafeList<MvxViewModel>();

                if (ProfileHeaderViewModel != null)
                {
                    // The header is always the first row whenever the header view model exists,
                    // for either context.
                    profileItems.Add(new ProfileHeaderItemViewModel { ProfileViewModel = this });
                }

                if (this._profileViewModelContext == ProfileViewModelContext.Donations &&
                    PagesAndDonationsViewModel?.DonationListViewModel?.Donations != null)
                {
                    profileItems.AddRange(PagesAndDonationsViewModel?.DonationListViewModel.Donations);
                }

                if (this._profileViewModelContext == ProfileViewModelContext.Pages && 
                    PagesAndDonationsViewModel?.Pages != null)
                {
                    profileItems.AddRange(PagesAndDonationsViewModel?.Pages);
                    // The start-fundraising row always comes after the pages, even when the page
                    // list is empty.
                    profileItems.Add(new ProfileStartFundraisingItemViewModel { ProfileViewModel = this });
                }

                return new ObservableCollection<MvvmCross.Core.ViewModels.MvxViewModel>(profileItems);
            }
        }

        /// <summary>
        /// Allows you to show the ViewModel for the settings by adding
        /// a command and logging the analytics event.
        /// </summary>
        /// <value>The show settings command.</value>
        public ICommand ShowSettingsCommand
        {
            get {
                return new MvxCommand(async () =>
                {
                    this.Messenger.Publish(new AnalyticsEventMessage(this, AnalyticsEvent.Settings_Tapped));
                    ShowViewModel<SettingsViewModel>();
                }
                );
                }
        }
    }

    public class ProfileHeaderItemViewModel : MvxViewModel
    {
        public ProfileViewModel ProfileViewModel { get; set; }
    }

    public class ProfileStartFundraisingItemViewModel : MvxViewModel
    {
        public ProfileViewModel ProfileViewModel { get; set; }
    }
}
