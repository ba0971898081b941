/*
 * Change-password form: three password strings, their field labels, a read-only CanSaveChanges,
 * and dismiss and save commands.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IChangePasswordViewModel
  {
    string Title { get; }
    string OldPasswordItemName { get; }
    string NewPasswordItemName { get; }
    string RetypeNewPasswordItemName { get; }
    bool CanSaveChanges { get; }
    ICommand DismissChangePasswordCommand { get; }
    ICommand SaveChangesCommand { get; }

    string OldPassword { get; set; }
    string NewPassword { get; set; }
    string RetypeNewPassword { get; set; }
  }
}
