/*
 * Loader choices; None is zero, so default(LoaderOptions) is None.
 */
namespace VELDAZA.Mobile.Core.ViewModels
{
  public enum LoaderOptions
  {
    None,
    Show,
    HideTabbar
  }
}
