/*
 * A messenger message exposing its sender as a BaseViewModel.
 */
using VELDAZA.Mobile.Core.ViewModels;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class VisibilityChanged : MvxMessage
    {
        public VisibilityChanged(object sender) : base(sender)
        {
            // A sender of any other type throws InvalidCastException, while a null sender gives a
            // null ViewModel.
            ViewModel = (BaseViewModel)sender;
        }

        public BaseViewModel ViewModel { get; private set; }
    }
}
