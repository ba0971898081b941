/*
 * Holds plain data types for fundraising screens: list-item view models, event-argument classes,
 * and containers for updates and donations. The one type with behaviour is
 * SecondaryFundraisingPageViewModel. Its Init turns a serialized page string into FundraisingPage,
 * sets the title from the page owner, then fetches the page's first team without blocking. Team
 * raises a property-change notice so bound views refresh when that fetch finishes. EventDetails
 * and ShowCharity read FundraisingPage, so Init must run before they are read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.Contracts;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Each item view model here only carries a reference back to the parent FundraisingViewModel
    /// and has no logic of its own.
    /// </summary>
    public class FundraisingDonationsLoadingMaskItemViewModel : MvxViewModel
    {
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingNoDonationsItemViewModel : MvxViewModel
    {
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingNoUpdatesItemViewModel : MvxViewModel
    {
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingFooterItemViewModel : MvxViewModel
    {
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingHeaderItemViewModel : MvxViewModel
    {
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingUpdateItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Typed as the FundraisingUpdate model itself, and held next to the parent reference.
        /// </summary>
        public FundraisingUpdate FundraisingUpdateViewModel { get; set; }
        public FundraisingViewModel FundraisingViewModel { get; set; }
    }

    public class FundraisingStoryItemViewModel : MvxViewModel
    {
        public FundraisingViewModel ViewModel { get; set; }
    }

    public class UpdatesViewModel
    {
        public string NoUpdatesText { get; set; }
        public ObservableCollection<FundraisingUpdate> Updates { get; set; }
    }

    public class DeleteUpdateEventArgs : EventArgs
    {
        public int UpdateId { get; set; }
    }

    public class PageReopendEventArgs : EventArgs
    {
        public bool Success { get; set; }
    }

    public class DonationCompletedEventArgs : EventArgs
    {
        public int NewDonationId { get; set; }
    }

    public class SecondaryFundraisingPageViewModel : FundraisingViewModelBase, ISecondaryFundraisingPageviewModel
    {
        private Team _team;

        public SecondaryFundraisingPageViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService, IBrowserService browserService, ISerializationHelper serializationHelper) : base(messenger, userService, networkReachabilityService, fundraisingService, browserService, serializationHelper)
        {
            // Set at construction, so it is already on before Init runs.
            GalleryIncludesImageUploadOptionForOwnPage = true;
        }

        public Team Team
        {
            get { return _team; }
            set
            {
                _team = value;
                // Team is normally assigned after the awaited GetTeam call in Init returns, so
                // this notice is how views learn of it.
                RaisePropertyChanged(() => Team);
            }
        }

        /// <summary>
        /// FundraisingPage is read without a null check, so this property must not be read before
        /// Init has set it.
        /// </summary>
        public string EventDetails
        {
            get
            {
                if (FundraisingPage.ShowEventDate)
                {
                    // Dates use the short "d" pattern of the current culture. With both flags set
                    // this gives "EventName between <event date> and <expiry date>". With only
                    // ShowEventDate set it gives "EventName on <event date>".
                    return FundraisingPage.ShowExpiryDate ? 
                        String.Format("{0} between {1} and {2}", FundraisingPage.EventName, FundraisingPage.EventDate.ToString("d"), FundraisingPage.ExpiryDate.ToString("d")) :
                        String.Format("{0} on {1}", FundraisingPage.EventName, FundraisingPage.EventDate.ToString("d"));
                }
                return FundraisingPage.EventName;
            }
        }

        public ICommand ShowCharity
        {
            get
            {
                // Returns no command when the page has no charity id, so nothing is bound to the
                // control.
                if (FundraisingPage?.Charity?.Id == null) return null;

                var charityId = FundraisingPage?.Charity?.Id != null ? FundraisingPage.Charity.Id.Value : 0;
                // Passes the id to CharityProfileViewModel navigation as an anonymous object with
                // a charityId member.
                return new MvxCommand(() => ShowViewModel<CharityProfileViewModel>(new { charityId }));
            }

        }

        /// <summary>
        /// async void, so callers cannot await it. Team may still be unset when Init returns.
        /// </summary>
        public async void Init(string fundraisingPage)
        {
            base.Init();

            FundraisingPage = SerializationHelper.DeserializeObject<FundraisingPageDetails>(fundraisingPage);
            Title = String.Format("{0}'s story", FundraisingPage.Owner);
            // Only the first team's short name is looked up. If there are no teams, or the
            // response is not successful, Team keeps its current value.
            if (FundraisingPage.Teams != null && FundraisingPage.Teams.Any())
            {
                var teamResponse = await FundraisingService.GetTeam(FundraisingPage.Teams[0].TeamShortName);
                if (teamResponse.Success)
                {
                    Team = teamResponse.Data;
                }
            }
        }
    }

    /// <summary>
    /// Plain container for a donation list, its empty-state text and its paging state.
    /// </summary>
    public class DonationsViewModel
    {
        public string NoDonationsText { get; set; }
        public List<FundraisingDonationViewModel> Donations { get; set; }
        public bool MoreDonationsExist { get; set; }
        public Pagination Pagination { get; set; }
    }
}
