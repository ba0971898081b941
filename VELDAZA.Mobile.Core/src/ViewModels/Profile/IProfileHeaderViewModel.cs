/*
 * Contract for the profile header: name, location, join text, image URL, and donated and raised
 * totals with currency. It has image upload and remove commands, events around upload and header
 * loading, and awaitable Init and API refresh.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Profile
{
  public interface IProfileHeaderViewModel
  {
    string Name { get; set; }
    string Location { get; set; }
    string Joined { get; set; }
    string ProfileImageUrl { get; set; }
    AmountWithCurrency TotalDonatedWithCurrency { get; set; }
    AmountWithCurrency TotalRaisedWithCurrency { get; set; }
    bool ShowTotals { get; set; }
    
    event EventHandler ProfileImageFinishUploading;
    event EventHandler ProfileImageStartUploading;
    event EventHandler FinishedLoadingHeader;

    ICommand UploadProfileImageCommand { get; }
    ICommand UpdateProfileImageFromAPICommand { get; }
    ICommand RemoveProfileImageCommand { get; }

    Task Init();
    Task UpdateProfileInfoFromAPI();
  }
}
