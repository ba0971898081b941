/*
 * Turns a FundraisingPage model into a list item. The page's fields are copied into the base item
 * properties, and the active and completed flags are derived from its status. Details assigned
 * through PageDetails, in the constructor or later, fill in the charity, summary and progress
 * values and raise change notifications.
 */
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
    public class FundraisingPageItemViewModel : PageItemViewModel
    {
        private FundraisingPageDetails _pageDetails;

        public FundraisingPageItemViewModel(FundraisingPage page)
        {
            PageShortName = page.PageShortName;
            Title = page.PageTitle;
            // True only for Active. A page with any other status, Completed included, is not
            // active.
            IsActive = page.PageStatus == FundraisingPageStatus.Active;
            PageStatus = page.PageStatus;
            PageId = page.PageId;
            CreatedDate = page.CreatedDate;
            PageShortName = page.PageShortName;
            RaisedAmountWithCurrency = page.RaisedAmountWithCurrency;
            TargetAmountWithCurrency = page.TargetAmountWithCurrency;

            // Assigned through the property rather than the field, so details present at
            // construction also fill in the charity and progress values.
            PageDetails = page.PageDetails;
        }

        public FundraisingPageDetails PageDetails
        {
            get
            {
                return _pageDetails;
            }
            set
            {
                _pageDetails = value;

                // When the details are null, only the field is cleared. Values copied from earlier
                // details stay as they were.
                if (_pageDetails != null)
                {  
                    // Charity is read without a null check, so any non-null details must carry a
                    // charity.
                    this.CharityLogoUrl = _pageDetails.Charity.LogoUrl;
                    this.CharityName = _pageDetails.Charity.Name;
                    this.Summary = _pageDetails.PageSummary;
                    this.Percentage = _pageDetails.TotalRaisedPercentageOfFundraisingTarget;
                }

                RaisePropertyChanged(() => PageDetails);
                // PageCompleted is raised together with PageDetails, so listeners re-read it
                // whenever the details change.
                RaisePropertyChanged(() => PageCompleted);
            }
        }

        /// <summary>
        /// Get-only, so it is fixed at construction. PageCompleted therefore never changes after
        /// that.
        /// </summary>
        public FundraisingPageStatus PageStatus { get; }

        public override bool PageCompleted
        {
            get => PageStatus == FundraisingPageStatus.Completed;
        }
    }
}
