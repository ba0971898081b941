/*
 * Holds only a settable HomeViewModel reference and has no behavior.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    public class FeedLoadingItemViewModel : MvxViewModel
    {
        public HomeViewModel HomeViewModel { get; set; }
    }
}
