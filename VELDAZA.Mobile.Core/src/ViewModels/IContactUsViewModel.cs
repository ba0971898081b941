/*
 * Contact form seeded by Init with an email; SendRequestFinished passes a string when sending
 * ends.
 */
using System;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IContactUsViewModel
  {
    string Email { get; set; }
    bool IsEmailValid { get; set; }
    ICommand DismissContactUsCommand { get; }
    ICommand SendRequestCommand { get; }
    event EventHandler<string> SendRequestFinished;

    void Init(string email);
  }
}
