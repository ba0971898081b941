/*
 * Contract for a charity profile screen, sharable, with charity details, impact and registration
 * text, latest-donations and own-donations view models, donate and confirmation commands, and an
 * Init keyed by charity id.
 */
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Contracts;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Core.ViewModels
{
  /// <summary>
  /// LatestDonations is zero, so it is the default value.
  /// </summary>
  public enum CharityProfileContext
  {
    LatestDonations,
    MyDonations
  }

  public interface ICharityProfileViewModel : ISharable
  {
    ICommand DonateCommand { get; }
    ICommand DisplayDonationConfirmationCommand { get; }
    string CurrencySymbol { get; set; }
    CharityDetails Charity { get; set; }
    int CharityId { get; set; }
    string ImpactStatement { get; }
    DonationsViewModel Donations { get; set; }
    DonationsViewModel OwnDonations { get; set; }
    string RegistrationDetails { get; }
    bool IsUserInteractionEnabled { get; }

    void Init(int charityId, bool showLoader = true, bool isPreview = false);
  }
}
