using System;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
    /// <summary>
    /// One of the user's donations in the profile list. The two image URLs are set again once the
    /// crowdfunding page they belong to has loaded, so both notify.
    /// </summary>
    public class DonationItemViewModel : MvxViewModel
    {
        private string _pageImageUrl;
        private string _profileImageUrl;

        public string Message { get; set; }
        public AmountWithCurrency AmountWithCurrency { get; set; }
        public string DonorName { get; set; }
        public DateTime DonationDate { get; set; }
        public AmountWithCurrency GiftAidWithCurrency { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string PageShortName { get; set; }
        public DonationSource DonationSource { get; set; }
        public long PageId { get; set; }
        public int? CharityId { get; set; }

        public string PageImageUrl
        {
            get { return _pageImageUrl; }
            set
            {
                _pageImageUrl = value;
                RaisePropertyChanged(() => PageImageUrl);
            }
        }

        public string ProfileImageUrl
        {
            get { return _profileImageUrl; }
            set
            {
                _profileImageUrl = value;
                RaisePropertyChanged(() => ProfileImageUrl);
            }
        }
    }
}
