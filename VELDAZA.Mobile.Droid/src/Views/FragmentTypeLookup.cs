/*
 * Maps view model types to the fragment types that show them. CustomDroidPresenter asks it about
 * each request: a match is shown as a fragment inside the host activity, and anything else falls
 * back to an activity.
 */
using System;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.ViewModels;
using VELDAZA.Mobile.Core.ViewModels.Crowdfunding;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using VELDAZA.Mobile.Core.ViewModels.Tabs;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The view models that show as fragments inside the tabbed home, with their fragments.
    /// </summary>
    public class FragmentTypeLookup : IFragmentTypeLookup
    {
        /// <summary>
        /// Keys are matched by exact type, so a subclass of a listed view model finds no fragment.
        /// </summary>
        private readonly Dictionary<Type, Type> _fragmentTypes = new Dictionary<Type, Type>
        {
            { typeof(HomeViewModel), typeof(HomeView) },
            { typeof(SearchViewModel), typeof(SearchView) },
            { typeof(ProfileViewModel), typeof(ProfileView) },
            { typeof(CampaignViewModel), typeof(CampaignView) },
            { typeof(Core.ViewModels.Feed.DonationsForActivityViewModel), typeof(DonationsForActivityView) },
            { typeof(SecondaryFundraisingPageViewModel), typeof(SecondaryFundraisingPageView) },
            { typeof(FundraisingViewModel), typeof(FundraisingView) },
            { typeof(AllFundraisingPageDonationsViewModel), typeof(AllFundraisingPageDonationsView) },
            { typeof(CrowdfundingViewModel), typeof(CrowdfundingView) },
            { typeof(CharityProfileViewModel), typeof(CharityProfileView) },
        };

        public bool TryGetFragmentType(Type viewModelType, out Type fragmentType)
        {
            // For an unlisted type this returns false and sets fragmentType to null.
            return _fragmentTypes.TryGetValue(viewModelType, out fragmentType);
        }
    }
}
