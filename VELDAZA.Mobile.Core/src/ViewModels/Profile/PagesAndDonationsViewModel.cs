/*
 * Drives a profile screen that lists the signed-in user's fundraising and crowdfunding pages and
 * the user's donations. Init first publishes what the local DB holds and raises
 * DataRefreshComplete. It then starts API refreshes of pages and donations without awaiting them,
 * and each raises DataRefreshComplete again when it ends. GetMoreDonationsCommand appends later
 * donation pages and raises GetMoreDonationsFinished, while crowdfunding donation pictures are
 * filled in the background, from the DB first and then from the API. A messenger subscription
 * patches or reloads Pages when a fundraising page changes, and ShowPageForSelectedItem turns taps
 * into analytics events and navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;
using VELDAZA.Mobile.Core.ViewModels.Tabs;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
	public class PagesAndDonationsViewModel : BaseViewModel, IPagesAndDonationsViewModel
	{
		private readonly IFundraisingService _fundraisingService;
		private readonly ICrowdfundingService _crowdfundingService;
		private readonly IAccountService _accountService;
		/// <summary>
		/// Holds the FundraisingPageUpdatedMessage subscription; MvvmCross messenger subscriptions
		/// made this way last only while their token stays referenced, so this field keeps
		/// HandleFundraisingPageUpdated wired for the view model's lifetime.
		/// </summary>
		private readonly MvxSubscriptionToken _fundraisingPageUpdatedToken;
		readonly IEnvironmentConfigurationSettings _config;

		private User _currentUser;
		private ThreadSafeList<PageItemViewModel> _pages;
		private DonationViewModelList _donationList;
		/// <summary>
		/// Set to true by Init when the DB returns null for either kind of page. Cleared only when
		/// UpdatePagesFromAPI runs to its end.
		/// </summary>
		private bool _isLoadingPagesForTheFirstTime;

		public event EventHandler GetMoreDonationsFinished;
		public event EventHandler DataRefreshComplete;

		public PagesAndDonationsViewModel(IMvxMessenger messenger,
		                                  IUserService userService,
		                                  INetworkReachabilityService networkReachabilityService,
		                                  IAccountService accountService,
		                                  IFundraisingService fundraisingService,
		                                  ICrowdfundingService crowdfundingService,
		                                  IEnvironmentConfigurationSettings config)
		: base(messenger, userService, networkReachabilityService)
		{
			_crowdfundingService = crowdfundingService;
			_fundraisingService = fundraisingService;
			_accountService = accountService;
			_config = config;

			_fundraisingPageUpdatedToken = messenger.Subscribe<Messages.UI.Fundraising.FundraisingPageUpdatedMessage>(HandleFundraisingPageUpdated);
		}

		public ThreadSafeList<PageItemViewModel> Pages
		{
			get { return _pages; }
			set
			{
				_pages = value;
				RaisePropertyChanged(() => Pages);
			}
		}

		public DonationViewModelList DonationListViewModel
		{
			get { return _donationList; }
			set
			{
				_donationList = value;
				RaisePropertyChanged(() => DonationListViewModel);
			}
		}

        /// <summary>
        /// Lets a caller see whether any handler is attached to GetMoreDonationsFinished before
        /// relying on it.
        /// </summary>
        public bool GetMoreDonationsFinishedEventIsBound => GetMoreDonationsFinished != null;

		public bool IsLoadingPagesForTheFirstTime
		{
			get { return _isLoadingPagesForTheFirstTime; }
			set
			{
				_isLoadingPagesForTheFirstTime = value;
				RaisePropertyChanged(() => IsLoadingPagesForTheFirstTime);
			}
		}

        /// <summary>
        /// Set only by UpdatePagesFromAPI, after it publishes the merged list; the setter raises no
        /// change notification.
        /// </summary>
        public bool ShowNoPageCallToAction { get; private set; }

        /// <summary>
        /// Set only by UpdateDonationListFromAPI, and only ever to true, when the API returns an
        /// empty first page of donations.
        /// </summary>
        public bool ShowNoDonationsCallToAction { get; private set; }

        //Commands
		public ICommand ShowPageForSelectedItem
		{
			get
			{
				// Each read of the property builds a new command. The tapped item is routed by its
				// runtime type: fundraising page item, then crowdfunding page item, then donation
				// item; any other type does nothing.
				return new MvxCommand<IMvxViewModel>((viewModel) =>
				{
					var fundraisingPageViewModel = viewModel as FundraisingPageItemViewModel;
					if (fundraisingPageViewModel != null)
					{
                        //Publish analytics message:
                        var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Fundraising_Page_Viewed);
                        analyticsMessage.EventProperties.Add("source", "profile-fundraisingpages");
                        analyticsMessage.EventProperties.Add("page_id", fundraisingPageViewModel.PageId.ToString());
                        analyticsMessage.EventProperties.Add("pageShortName", fundraisingPageViewModel.PageShortName);

                        Messenger.Publish(analyticsMessage);

                        ShowViewModel<FundraisingViewModel>(new { pageShortName = fundraisingPageViewModel.PageShortName });

						return;
					}

					var crowdfundingPageViewModel = viewModel as CrowdfundingPageItemViewModel;
					if (crowdfundingPageViewModel != null)
					{
                        // Publish analytics message:
                        var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Crowdfunding_Page_Viewed);
                        analyticsMessage.EventProperties.Add("source", "profile-crowdfundingpages");
                        analyticsMessage.EventProperties.Add("page_id", crowdfundingPageViewModel.PageId.ToString());
                        analyticsMessage.EventProperties.Add("projectShortName", crowdfundingPageViewModel.PageShortName);

                        Messenger.Publish(analyticsMessage);
                        ShowViewModel<CrowdfundingViewModel>(new { projectShortName = crowdfundingPageViewModel.PageShortName });

						return;
					}

					var donationViewModel = viewModel as DonationItemViewModel;
					if (donationViewModel != null)
					{
						// A direct donation opens the charity profile only when it has a charity
						// id that differs from the configured crowdfunding charity. Otherwise none
						// of the later source checks match DirectDonations, so the tap does
						// nothing.
						if (donationViewModel.DonationSource == DonationSource.DirectDonations)
						{
							// show charity page
							if (donationViewModel.CharityId.HasValue && donationViewModel.CharityId != _config.CrowdfundingCharityId)
							{
								// Publish analytics message:
								var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Charity_Profile_Viewed);
								analyticsMessage.EventProperties.Add("source", "profile-donations");
								analyticsMessage.EventProperties.Add("charity_id", donationViewModel.CharityId.ToString());

								Messenger.Publish(analyticsMessage);
								ShowViewModel<CharityProfileViewModel>(new { charityId = donationViewModel.CharityId.Value });

								return;
							}
						}

						// The analytics event is published even when the short name is empty; only
						// the navigation is skipped then.
						if (donationViewModel.DonationSource == DonationSource.Crowdfunding)
						{
							// Publish analytics message:
							var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Crowdfunding_Page_Viewed);
							analyticsMessage.EventProperties.Add("source", "profile-donations");
							analyticsMessage.EventProperties.Add("pageShortName", donationViewModel.PageShortName);

							Messenger.Publish(analyticsMessage);
							if (!String.IsNullOrEmpty(donationViewModel.PageShortName))
								ShowViewModel<CrowdfundingViewModel>(new { projectShortName = donationViewModel.PageShortName });

							return;
						}

						// Sms donations are handled the same as sponsorship donations
						if (donationViewModel.DonationSource == DonationSource.SponsorshipDonations
							|| donationViewModel.DonationSource == DonationSource.Sms
							|| donationViewModel.DonationSource == DonationSource.SponsoredDonationCampaign)
						{
							// Publish analytics message:
							var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Fundraising_Page_Viewed);
							analyticsMessage.EventProperties.Add("source", "profile-donations");
							analyticsMessage.EventProperties.Add("page_id", donationViewModel.PageId.ToString());
							analyticsMessage.EventProperties.Add("pageShortName", donationViewModel.PageShortName);

							Messenger.Publish(analyticsMessage);

							if (!String.IsNullOrEmpty(donationViewModel.PageShortName))
							{
								ShowViewModel<FundraisingViewModel>(new { pageShortName = donationViewModel.PageShortName });
							}

							return;
						}

						// For a campaign donation with no charity id, the nullable's ToString
						// gives an empty charity_id property, and no navigation follows.
						if (donationViewModel.DonationSource == DonationSource.DirectDonationCampaign)
						{
							// Publish analytics message:
							var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Campaign_Page_Viewed);
							analyticsMessage.EventProperties.Add("source", "profile-donations");
							analyticsMessage.EventProperties.Add("charity_id", donationViewModel.CharityId.ToString());
							analyticsMessage.EventProperties.Add("pageShortName", donationViewModel.PageShortName);

							Messenger.Publish(analyticsMessage);
							if (donationViewModel.CharityId.HasValue)
								ShowViewModel<CharityProfileViewModel>(new { charityId = donationViewModel.CharityId.Value });
						}
					}
				});
			}
		}

		/// <summary>
		/// Sets the crowdfunding page images and owner profile pictures on the loaded crowdfunding donations.
		/// </summary>
		/// <remarks>
		/// Takes the crowdfunding page short names rather than the donation view models; the matching donations
		/// are looked up in DonationListViewModel.Donations, first with the page details from the DB and then
		/// with the page details from the API.
		/// </remarks>
		/// <param name="pageShortNames">Short names of the crowdfunding pages.</param>
		private async Task SetCrowdfundingDonationImagesAsync(IEnumerable<string> pageShortNames)
		{
			// Checks only that the donation list object exists; the donations matched below are
			// read from DonationListViewModel.Donations as it is at each step, after each await.
			if (pageShortNames == null || DonationListViewModel == null)
				return;

			// Duplicate names are removed so each page is fetched at most once per pass.
			var shortNames = pageShortNames.Distinct().ToArray();

			// First pass uses the local DB so pictures can appear quickly; the second pass
			// overwrites them with API data. Each short name has its own try/catch, so one failed
			// page does not stop the others.
			foreach (var shortName in shortNames)
			{
				try
				{
					var crowdfundingPageDetails = await _crowdfundingService.GetCrowdfundingPageFromDBAsync(shortName);
					// Matches on exact, case-sensitive short name and only on crowdfunding
					// donations.
					var crowdfundingDonations = DonationListViewModel.Donations.Where(d => d.DonationSource == DonationSource.Crowdfunding && d.PageShortName == shortName);

					foreach (var crowdfundingDonation in crowdfundingDonations)
					{
						// When the DB has no entry for the page, the null-conditional chain writes
						// null, so the URL set by CreateDonationViewModels is cleared until the
						// API pass sets it again. Any donation whose page has no images also ends
						// with a null page picture.
						crowdfundingDonation.PageImageUrl = crowdfundingPageDetails?.Images?.FirstOrDefault()?.AbsoluteUrl;
						crowdfundingDonation.ProfileImageUrl = crowdfundingPageDetails?.Owner?.ProfileImageUrls?.Size150x150Face;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
			}

			foreach (var shortName in shortNames)
			{
				try
				{
					var crowdfundingDetailsResponse = await _crowdfundingService.GetCrowdfundingPageAsync(shortName);

					// Donations are only touched when the API call succeeded with data; a failed
					// call leaves the values from the DB pass in place.
					if (crowdfundingDetailsResponse != null && crowdfundingDetailsResponse.Success && crowdfundingDetailsResponse.Data != null)
					{
						var pageDetails = crowdfundingDetailsResponse.Data;
						var crowdfundingDonations = DonationListViewModel.Donations.Where(d => d.DonationSource == DonationSource.Crowdfunding && d.PageShortName == shortName);

						foreach (var crowdfundingDonation in crowdfundingDonations)
						{
							crowdfundingDonation.PageImageUrl = pageDetails?.Images?.FirstOrDefault()?.AbsoluteUrl;
							crowdfundingDonation.ProfileImageUrl = pageDetails?.Owner?.ProfileImageUrls?.Size150x150Face;
						}
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
				}
			}
		}

		/// <summary>
		/// Fetches the given donation page and appends it. If the call throws or returns no usable
		/// data, the list stays as it was, but GetMoreDonationsFinished is still raised at the end.
		/// </summary>
		private async Task GetMoreDonationsActionAsync(int pageNumber)
		{
			ServiceResponse<DonationList> newDonations = null;
			
			try
			{
				newDonations = await _accountService.GetDonationListForUserAsync(pageNumber);
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
			
            if (newDonations != null && newDonations.Success && newDonations.Data != null)
			{
				var newDonationViewModels = CreateDonationViewModels(newDonations.Data);
				// New items are added after the existing ones, and Pagination is replaced by the
				// one that came with this page.
				DonationListViewModel.Donations.AddRange(newDonationViewModels);
				DonationListViewModel.Pagination = newDonations.Data.Pagination;
				// The property reference does not change here, so the change notification is
				// raised by hand.
				RaisePropertyChanged(() => DonationListViewModel);

				if (newDonations.Data.Donations != null)
				{
					// Not awaited: picture lookups keep running after GetMoreDonationsFinished has
					// fired, and they update the items in place.
					SetCrowdfundingDonationImagesAsync(newDonations.Data.Donations
					                                   .Where(d => d.Source == DonationSource.Crowdfunding && !String.IsNullOrEmpty(d.PageShortName))
					                                   .Select(d => d.PageShortName).Distinct());
				}
			}
			GetMoreDonationsFinished?.Invoke(this, EventArgs.Empty);
		}

		public ICommand GetMoreDonationsCommand
		{
			get
			{
				return new MvxCommand<int>(async (pageNumber) =>
				{
					await GetMoreDonationsActionAsync(pageNumber);
				});
			}
		}

		public ICommand ShowFeedCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					ShowViewModelSwitchingTab<HomeViewModel>();
				});
			}
		}

		public ICommand GetFundraisingPagesFromAPICommand
		{
			get
			{
				// Exceptions that escape UpdatePagesFromAPI are logged, not rethrown.
				return new MvxCommand(async () =>
				{
					try
					{
						await UpdatePagesFromAPI();
					}
					catch (Exception ex)
					{
						LogException(ex);
					}
				});
			}
		}

		public ICommand CreatePageCommand
		{
			get
			{
				return new MvxCommand(() =>
				{
					// Publish Analytics event message
					var analyticsMessage = new Messages.AnalyticsEventMessage(this, Services.Interfaces.AnalyticsEvent.Create_A_Page_Tapped);
					analyticsMessage.EventProperties.Add("source", "Profile");

					Messenger.Publish(analyticsMessage);
					ShowViewModel<CreateFundraisingPageViewModel>();
				});
			}
		}

		/// <summary>
		/// Returns at once when there is no current user, leaving Pages and DonationListViewModel
		/// unset. DataRefreshComplete may be raised up to four times per call: after the DB pages,
		/// after the DB donations, and after each API refresh.
		/// </summary>
		public async Task Init()
		{
			// The list is filled locally and assigned to Pages once. If an exception occurs
			// partway through, the partly filled and unsorted list is still published below.
			var pagesViewModel = new ThreadSafeList<PageItemViewModel>();

			_currentUser = await UserService.GetCurrentUser();

			if (_currentUser == null)
				return;

			try
			{
				#region Load fundraising pages from the DB
				var fundraisingPagesFromDB = await _fundraisingService.GetFundraisingPagesFromDBAsync(_currentUser.Email);

				if (fundraisingPagesFromDB != null)
				{
					foreach (var frp in fundraisingPagesFromDB)
					{
						var fundraisingPageViewModel = new FundraisingPageItemViewModel(frp);
						pagesViewModel.Add(fundraisingPageViewModel);
						// Details are read one page at a time, each awaited before the next page
						// is handled.
						fundraisingPageViewModel.PageDetails = await _fundraisingService.GetFundraisingPageDetailsFromDBAsync(frp.PageShortName);
					}
				}
				else
				{
					// Null from the DB means nothing is cached yet for this kind of page.
					IsLoadingPagesForTheFirstTime = true;
				}
				#endregion
				
				#region Load the crowdfunding pages from the DB
				var crowdfundingPagesFromDB = await _crowdfundingService.GetCrowdfundingPagesFromDBAsync(_currentUser.Email);

				if (crowdfundingPagesFromDB != null)
				{
					foreach (var cfp in crowdfundingPagesFromDB)
					{
						var crowdfundingPageViewModel = new CrowdfundingPageItemViewModel(cfp);
						pagesViewModel.Add(crowdfundingPageViewModel);
						crowdfundingPageViewModel.PageDetails = await _crowdfundingService.GetCrowdfundingPageFromDBAsync(cfp.Name);
					}
				}
				else
				{
					IsLoadingPagesForTheFirstTime = true;
				}
				#endregion

				// Sorts newest first by CreatedDate across both kinds of page.
				pagesViewModel = pagesViewModel.OrderByDescending(p => p.CreatedDate).ToThreadSafeList();
			}
			catch (Exception ex)
			{
				LogException(ex);
			}

			Pages = pagesViewModel;

			DataRefreshComplete?.Invoke(this, EventArgs.Empty);

			#region DONATIONS
			// Reads the first page (page number 1) of donations cached for this user.
			var donationsFromDB = await _accountService.GetDonationsFromDBAsync(_currentUser.Email, 1);
			if (donationsFromDB == null)
			{
				DonationListViewModel = new DonationViewModelList();
			}
			else
			{
				// Started without awaiting, before the donation list below is assigned.
				SetCrowdfundingDonationImagesAsync(donationsFromDB.Donations
				                                   .Where(d => d.Source == DonationSource.Crowdfunding && !String.IsNullOrEmpty(d.PageShortName))
				                                   .Select(d => d.PageShortName).Distinct());
				
				DonationListViewModel = new DonationViewModelList { Donations = CreateDonationViewModels(donationsFromDB).ToThreadSafeList() };
				DonationListViewModel = new DonationViewModelList { Donations = CreateDonationViewModels(donationsFromDB).ToThreadSafeList(), Pagination = donationsFromDB.Pagination };

				DataRefreshComplete?.Invoke(this, EventArgs.Empty);
			}
			#endregion

			// Neither refresh is awaited, so Init returns while they run. The continuations run
			// whether the refresh finished, failed or threw, so DataRefreshComplete fires in every
			// case.
			UpdatePagesFromAPI()
				.ContinueWith(t => { DataRefreshComplete?.Invoke(this, EventArgs.Empty); });
			
			UpdateDonationListFromAPI()
				.ContinueWith(t => { DataRefreshComplete?.Invoke(this, EventArgs.Empty); });
		}

		/// <summary>
		/// Rebuilds the page list from the API, fundraising pages first and then crowdfunding
		/// pages. If the fundraising call throws or returns no Data, the method returns early:
		/// Pages keeps its old value and IsLoadingPagesForTheFirstTime is not cleared. For
		/// fundraising pages only Data is checked, not Success.
		/// </summary>
		public async Task UpdatePagesFromAPI()
		{
			#region Fundraising pages
			ServiceResponse<ThreadSafeList<FundraisingPage>> pages = null;

			try
			{
				pages = await _fundraisingService.GetFundraisingPagesAsync();
			}
			catch (Exception ex)
			{
				LogException(ex);
			}

			var pagesViewModel = new ThreadSafeList<PageItemViewModel>();

			if (pages?.Data == null)
				return;

			foreach (var page in pages.Data)
			{
				var fundraisingPageViewModel = new FundraisingPageItemViewModel(page);

				// Case-insensitive match on short name. Carrying over the PageDetails already
				// loaded lets the new item show details while fresh ones are fetched below.
				var existingModel = Pages?.FirstOrDefault(frp => frp is FundraisingPageItemViewModel && String.Compare(frp.PageShortName, page.PageShortName, StringComparison.OrdinalIgnoreCase) == 0) as FundraisingPageItemViewModel;

				if (existingModel != null)
				{
					fundraisingPageViewModel.PageDetails = existingModel.PageDetails;
				}

				pagesViewModel.Add(fundraisingPageViewModel);

				// Not awaited. The continuation sets PageDetails on the new item once the details
				// arrive; a faulted call is sent on through the messenger.
				_fundraisingService.GetFundraisingPageDetailsAsync(page.PageShortName).ContinueWith(
					t =>
					{
						if (t.IsFaulted == false && t.Result.Data != null)
						{
							fundraisingPageViewModel.PageDetails = t.Result.Data;
						}
						if (t.IsFaulted)
						{
							// Returning true marks each inner exception as handled, so the
							// AggregateException is not thrown again.
							t.Exception.Handle(ex =>
							{
								//Send the exception to Raygun and Xamarin Insights:
								Messenger.Publish(new Messages.SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
								return true;
							});
						}
					},
                TaskScheduler
				);
			}
			#endregion

			#region Crowdfunding Pages
			// A failure here is logged, and the list is still published with only the fundraising
			// pages.
			try
			{
				var crowdfundingPagesResponse = await _crowdfundingService.GetCrowdfundingPagesAsync();

				if (crowdfundingPagesResponse != null && crowdfundingPagesResponse.Success && crowdfundingPagesResponse.Data != null)
				{
					foreach (var crowdfundingPage in crowdfundingPagesResponse.Data)
					{
						// Unlike fundraising items, an existing crowdfunding item is kept and
						// updated in place, so it keeps its identity and any PageDetails it holds.
						var existingCrowdFundingPage = Pages?.FirstOrDefault(cfp => cfp is CrowdfundingPageItemViewModel && String.Compare(cfp.PageShortName, crowdfundingPage.Name, StringComparison.OrdinalIgnoreCase) == 0) as CrowdfundingPageItemViewModel;

						if (existingCrowdFundingPage != null)
						{
							existingCrowdFundingPage.Update(crowdfundingPage);
							pagesViewModel.Add(existingCrowdFundingPage);
						}
						else
							pagesViewModel.Add(new CrowdfundingPageItemViewModel(crowdfundingPage));
					}
				}
			}
			catch(Exception ex)
			{
				LogException(ex);
			}

			#endregion

			// Same newest-first CreatedDate order that Init uses.
			pagesViewModel = pagesViewModel.OrderByDescending(p => p.CreatedDate).ToThreadSafeList();

			Pages = pagesViewModel;

            // The call to action shows when neither kind of page came back.
            if (Pages == null || Pages.Count == 0)
                ShowNoPageCallToAction = true;
            else
                ShowNoPageCallToAction = false;
            
			IsLoadingPagesForTheFirstTime = false;
		}

        /// <summary>
        /// Replaces the donation list with the first page from the API rather than appending to it,
        /// and resets Pagination to match. When Init starts this method, its continuation raises
        /// DataRefreshComplete once this ends.
        /// </summary>
        public async Task UpdateDonationListFromAPI()
        {
			ServiceResponse<DonationList> donationsResponse = null;

			try
			{
				donationsResponse = await _accountService.GetDonationListForUserAsync(1);
			}
			catch (Exception ex)
			{
				LogException(ex);
			}

			if (donationsResponse != null && donationsResponse.Success && donationsResponse.Data?.Donations != null)
			{
				// Creates the list object if Init did not, so the assignments below have a target.
				if (DonationListViewModel == null)
					DonationListViewModel = new DonationViewModelList();

				SetCrowdfundingDonationImagesAsync(donationsResponse?.Data?.Donations
                                                   .Where(d => d.Source == DonationSource.Crowdfunding && !String.IsNullOrEmpty(d.PageShortName))
				                                   .Select(d => d.PageShortName).Distinct());
				
				// Donations and Pagination are replaced on the existing object, so the
				// DonationListViewModel setter is not used here.
				DonationListViewModel.Donations = CreateDonationViewModels(donationsResponse.Data).ToThreadSafeList();
				DonationListViewModel.Pagination = donationsResponse.Data.Pagination;

				if (DonationListViewModel.Donations == null || DonationListViewModel.Donations.Count == 0)
					ShowNoDonationsCallToAction = true;
            }
        }

		/// <summary>
		/// Maps each service donation to a new item view model. Sponsorship donations take the page
		/// owner's name and page title; every other source takes the charity name and an empty
		/// title. For example, an Sms donation gets Name set to the charity name and Title set to
		/// "". Direct and direct-campaign donations use the charity logo as the picture; the others
		/// use the donation's Image. Calls Select on Donations, so the list must hold donations.
		/// </summary>
		private IEnumerable<DonationItemViewModel> CreateDonationViewModels(DonationList newDonationList)
		{
			var donationViewModelList = newDonationList.Donations.Select(d => new DonationItemViewModel
			{
				Message = d.Message,
				AmountWithCurrency = d.AmountWithCurrency,
				DonorName = d.DonorDisplayName,
				DonationDate = d.DonationDate,
				GiftAidWithCurrency = d.GiftAidWithCurrency,
				Name = d.Source == DonationSource.SponsorshipDonations
											? d.PageOwnerName
											: d.CharityName,
				Title = d.Source == DonationSource.SponsorshipDonations
											? d.PageTitle
											: String.Empty,
				PageShortName = d.PageShortName,
				DonationSource = d.Source,
				PageImageUrl = (d.Source == DonationSource.DirectDonations || d.Source == DonationSource.DirectDonationCampaign) ? d.LogoAbsoluteUrl : d.Image,
				//ProfileImageUrl is sent the profile picture for the page once that is received:
				ProfileImageUrl = d.PrimaryProfileImageUrl,
				PageId = d.PageId,
				CharityId = d.CharityId
			}).ToThreadSafeList();

			// ToThreadSafeList has already run the mapping, so each call returns a fresh set of
			// item objects.
			return donationViewModelList;
		}

		/// <summary>
		/// When a page was deleted, the whole list is reloaded from the API. Otherwise the page is
		/// found by exact, case-sensitive short name and ignored when it is not in the list.
		/// </summary>
		private async void HandleFundraisingPageUpdated(Messages.UI.Fundraising.FundraisingPageUpdatedMessage message)
		{
			if (message.PageDeleted)
			{
				await UpdatePagesFromAPI();
				DataRefreshComplete?.Invoke(this, EventArgs.Empty);
				return;
			}
			var existingFrpIndex = Pages.FindIndex(frp => frp.PageShortName == message.PageShortName);

			if (existingFrpIndex < 0)
				return;
			
			// Get the stored page details from the DB using the pageShortName from the message, replace the page in the list,
			// and finally refresh the page list from the API.
			var refreshedPage = await _fundraisingService.GetFundraisingPageDetailsFromDBAsync(message.PageShortName);
			
			// Nothing is changed when the DB holds no details for the page.
			if (refreshedPage == null) 
				return;

			// The item is replaced by index, so its position in the sorted list stays the same.
			Pages[existingFrpIndex] = new FundraisingPageItemViewModel(new FundraisingPage(refreshedPage));
			
			DataRefreshComplete?.Invoke(this, EventArgs.Empty);
			
			// Not awaited. The API reload then rebuilds and sorts the whole list again.
			UpdatePagesFromAPI();
		}
	}
}
