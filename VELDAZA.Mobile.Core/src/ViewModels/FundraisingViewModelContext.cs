/*
 * Enums for fundraising screens. Several names are aliases, so TopOfSupportersStatements equals
 * Donations, TopOfFeedStatements equals None, and MyDonations equals Donation.
 */
namespace VELDAZA.Mobile.Core.ViewModels
{
  public enum FundraisingPageScrollToSection
  {
    None,
    Donations,
    Updates,
    TopOfSupportersStatements = Donations,
    TopOfFeedStatements = None
  }
}

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public enum FundraisingViewModelContext
  {
    Donation,
    Update,
    Donations = Donation,
    Updates = Update,
    MyDonations = Donation,
    MyUpdates = Update
  }

  public enum StorySaveResult
  {
    Unknown,
    Success,
    Failure
  }

  /// <summary>
  /// Week is zero, so an unset ExtensionPeriod means Week.
  /// </summary>
  public enum ExtensionPeriod
  {
    Week,
    Month,
    Year,
    SpecificDate
  }
}
