/*
 * Web view screen with a close command and a settable close-button flag.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IJGWebViewModel
  {
    ICommand Close { get; }
    bool RequiresCloseButton { get; set; }
  }
}
