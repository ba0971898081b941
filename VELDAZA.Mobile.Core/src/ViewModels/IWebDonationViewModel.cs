/*
 * Contract for a web donation screen: donation and dismissal URLs set by Init, login endpoints,
 * auth cookie name and domain, and a security token getter. Its dismiss and Facebook commands come
 * with a completion event whose argument type is nested in WebDonationViewModel.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IWebDonationViewModel
  {
    void Init(string donationUrl, string dismissalUrl);
    SecurityToken GetSecurityToken();
    ICommand DismissCommand { get; }
    ICommand AuthenticateWithFacebook { get; }
    string DonationUrl { get; set; }
    string DismissalUrl { get; set; }
    string FacebookLoginEndpoint { get; }
    string EmailLoginEndpoint { get; }
    string AuthCookieName { get; }
    string AuthCookieDomain { get; }
    string FacebookOAuthUrl { get; }

    event EventHandler<WebDonationViewModel.FacebookAuthCompletedEventArgs> FacebookAuthCompleted;
  }
}
