/*
 * Prompt screen exposing one command that starts creating a page.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IPromptToCreatePageViewModel
  {
    ICommand CreatePageCommand { get; }
  }
}
