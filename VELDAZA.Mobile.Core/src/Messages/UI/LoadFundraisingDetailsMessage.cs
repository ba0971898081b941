/*
 * A payload-free messenger message whose constructor accepts only a FundraisingPageItemViewModel
 * as its sender.
 */
using VELDAZA.Mobile.Core.ViewModels.Profile;
using MvvmCross.Plugins.Messenger;

namespace VELDAZA.Mobile.Core.Messages.UI
{
    public class LoadFundraisingDetailsMessage : MvxMessage
    {
        public LoadFundraisingDetailsMessage(FundraisingPageItemViewModel sender) : base(sender)
        {
        }
    }
}
