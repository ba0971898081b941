/*
 * Connect-with-Facebook prompt: connect and dismiss commands plus a settable loading flag.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Feed
{
  public interface IConnectWithFacebookViewModel
  {
    ICommand ConnectToFacebookCommand { get; }
    ICommand DismissConnectToFacebookCommand { get; }
    bool IsLoadingConnectingWithFacebook { get; set; }
  }
}
