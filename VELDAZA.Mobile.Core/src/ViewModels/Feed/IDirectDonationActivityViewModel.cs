/*
 * Feed activity for a direct donation, adding a charity command and an impact statement.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
  public interface IDirectDonationActivityViewModel : IActivityViewModel
  {
    ICommand ShowCharityViewCommand { get; }
    string ImpactStatement { get; }
  }
}
