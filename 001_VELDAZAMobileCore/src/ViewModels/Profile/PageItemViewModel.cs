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
        public string PageShortName { get; set; }
        public string Title { get; set; }
        public bool IsActive { get; set; }
        public int PageId { get; set; }
        public DateTime CreatedDate { get; set; }
        public AmountWithCurrency RaisedAmountWithCurrency { get; set; }
        public AmountWithCurrency TargetAmountWithCurrency { get; set; }
        public string CharityLogoUrl { get; set; }
        public string CharityName { get; set; }
        public string Summary { get; set; }
        public decimal Percentage { get; set; }

        public abstract bool PageCompleted { get; }
    }
}
