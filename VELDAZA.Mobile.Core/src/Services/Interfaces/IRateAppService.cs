/*
 * One parameterless call that redirects the user to rate the app.
 */
namespace VELDAZA.Mobile.Core.Services.Interfaces
{
  public interface IRateAppService
  {
    void RedirectToRateApp();
  }
}
