/*
 * Empty view model with no state or commands of its own.
 */
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    public class FeedHeaderItemViewModel : MvxViewModel
    {
    }
}
