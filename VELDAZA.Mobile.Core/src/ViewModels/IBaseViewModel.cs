using System.Threading.Tasks;

namespace VELDAZA.Mobile.Core.ViewModels
{
  /// <summary>
  /// A base for all view models giving them the ability to control / process common functionality.
  /// </summary>
  public interface IBaseViewModel
  {
    /// <summary>
    /// Mirrors the reachability service: reports a physical network connection, not working
    /// internet service.
    /// </summary>
    bool IsNetworkAvailable { get; }
    /// <summary>
    /// Scheduler used to run continuations, so work after an await can return to the right thread.
    /// </summary>
    TaskScheduler TaskScheduler { get; set; }
    void HideActivityIndicator();
  }
}
