/*
 * Login base with a bool-typed MvvmCross command and a Facebook-authentication flag.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface ILoginBaseViewModel
  {
    MvxCommand<bool> ProceedToFacebookLogin { get; }
    bool AuthenticatingWithFacebook { get; set; }
  }   
}
