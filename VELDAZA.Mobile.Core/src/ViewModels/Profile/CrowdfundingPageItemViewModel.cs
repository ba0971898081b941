/*
 * Turns a CrowdfundingPage into a bindable profile page item. The constructor and Update copy the
 * page's name, dates, amounts, percentage, image and pitch title into properties inherited from
 * PageItemViewModel, while completion is read live from the stored page's status.
 */
using VELDAZA.Mobile.Core.Extensions;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
  public class CrowdfundingPageItemViewModel : PageItemViewModel
  {
    private CrowdfundingPage _page;
    private CrowdfundingPageDetails _pageDetails;

    public CrowdfundingPageItemViewModel(CrowdfundingPage page)
    {
      Update(page);
    }

    public override bool PageCompleted
    {
      get
      {
        // Only the FullyFunded and TargetNotReached statuses count as complete.
        return _page.Status == CrowdfundingPageStatus.FullyFunded || _page.Status == CrowdfundingPageStatus.TargetNotReached;
      }
    }

    public string ImageUrl { get; set; }

    public CrowdfundingPageDetails PageDetails
    {
      get
      {
        return _pageDetails;
      }
      set
      {
        _pageDetails = value;
        this.RaisePropertyChanged(() => PageDetails);
        this.RaisePropertyChanged(() => PageCompleted);
      }
    }

    public void Update(CrowdfundingPage page)
    {
      _page = page;
      // Sets the field directly, so no change notification is raised, unlike the PageDetails
      // setter.
      _pageDetails = page.CrowdfundingPageDetails;
      CreatedDate = page.CreatedDate;
      PageShortName = page.Name;
      // Reads PageCompleted, so _page must already be assigned above.
      IsActive = !PageCompleted;
      PageShortName = page.Name;
      RaisedAmountWithCurrency = page.Raised;
      // Without a pitch, the target and title keep their previous values.
      if (page.Pitch != null)
        TargetAmountWithCurrency = page.Pitch.Amount;
      Percentage = _page.TotalRaisedPercentageOfCrowdfundingTarget;
      if (page.Image != null)
        ImageUrl = page.Image.AbsoluteUrl;
      if (page.Pitch != null)
        Title = page.Pitch.For;
    }
  }
}
