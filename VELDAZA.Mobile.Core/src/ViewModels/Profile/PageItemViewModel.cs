using System;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
    /// <summary>
    /// One of the user's pages in the profile list; the fundraising and crowdfunding items fill
    /// these fields from their own page types and say when the page counts as completed.
    /// </summary>
    public abstract class PageItemViewModel : MvxViewModel
    {
        private string _charityLogoUrl;
        private string _charityName;
        private string _summary;
        private decimal _percentage;

        public string PageShortName { get; set; }
        public string Title { get; set; }
        public bool IsActive { get; set; }
        public int PageId { get; set; }
        public DateTime CreatedDate { get; set; }
        public AmountWithCurrency RaisedAmountWithCurrency { get; set; }
        public AmountWithCurrency TargetAmountWithCurrency { get; set; }

        /// <summary>
        /// The charity, summary and progress come with the page's details, which may arrive after
        /// the item is shown, so these notify.
        /// </summary>
        public string CharityLogoUrl
        {
            get { return _charityLogoUrl; }
            set { _charityLogoUrl = value; RaisePropertyChanged(() => CharityLogoUrl); }
        }

        public string CharityName
        {
            get { return _charityName; }
            set { _charityName = value; RaisePropertyChanged(() => CharityName); }
        }

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; RaisePropertyChanged(() => Summary); }
        }

        public decimal Percentage
        {
            get { return _percentage; }
            set { _percentage = value; RaisePropertyChanged(() => Percentage); }
        }

        public abstract bool PageCompleted { get; }
    }
}
