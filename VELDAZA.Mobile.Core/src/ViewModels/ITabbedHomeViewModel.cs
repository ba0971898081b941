/*
 * Tab selection enum, with Feed as the zero default, and a tabbed home that exposes its child view
 * models.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public enum SelectedTab
  {
    Feed,
    Search,
    Profile,
    Supporters,
    Modal
  }
  
  public interface ITabbedHomeViewModel
  {
    void Init();
    IReadOnlyList<MvxViewModel> ViewModels { get; }
  }
}
