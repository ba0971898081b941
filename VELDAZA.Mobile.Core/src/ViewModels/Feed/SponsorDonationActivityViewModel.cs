/*
 * Sponsor-donation card that shows the page creator's full name and offers a command opening the
 * fundraising page directly on its donations. It keeps its own copies of the currency service and
 * user id beside the base class's, and the base BuildProperties gives it the SD analytics keys.
 */
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Models.Feed;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
    public class SponsorDonationActivityViewModel : ActivityViewModel
    {
        private ICurrencyService _currencyService;
		private readonly Guid currentUserId;

        public SponsorDonationActivityViewModel(ICurrencyService currencyService, ISerializationHelper serializationHelper, Activity activity, IMvxMessenger messenger, IEnvironmentConfigurationSettings configurationSettings, Guid currentUserId) : base(currencyService, serializationHelper, activity, messenger, configurationSettings, currentUserId)
        {
            _currencyService = currencyService;
            this.currentUserId = currentUserId;
        }

        public string Fundraiser
        {
            get
            {
                // Activity.Page and its Creator must both be set.
                return $"{Activity.Page.Creator.FirstName} {Activity.Page.Creator.LastName}";
            }
        }

        /// <summary>
        /// showDonationsImmediately asks the page screen to open on its donations, and the title is passed
        /// so it can show before the page loads.
        /// </summary>
        public ICommand ShowDonationsOnFundraisingPage => new MvxCommand(() => ShowViewModel<FundraisingViewModel>(new { pageShortName = Activity.Page.Url, showDonationsImmediately = true, pageTitle = Activity.Page.Title }));
    }
}
