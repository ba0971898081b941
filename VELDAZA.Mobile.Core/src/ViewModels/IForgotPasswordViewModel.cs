/*
 * Forgot-password screen with an email value and a dismiss command.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IForgotPasswordViewModel
  {
    ICommand Dismiss { get; }
    string Email { get; set; }
  }
}
