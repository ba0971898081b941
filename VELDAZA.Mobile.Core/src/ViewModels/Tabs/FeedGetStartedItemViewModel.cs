/*
 * Feed item that starts page creation. Its command publishes a Create_A_Page_Tapped event tagged
 * with source "Feed", using the messenger resolved from the container because the class takes no
 * constructor arguments, then opens CreateFundraisingPageViewModel.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services.Interfaces;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    public class FeedGetStartedItemViewModel : MvxViewModel
    {
        public ICommand CreatePageCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var analyticsEventMessage = new AnalyticsEventMessage(this,AnalyticsEvent.Create_A_Page_Tapped);
                    analyticsEventMessage.EventProperties.Add("source", "Feed");

                    Mvx.Resolve<IMvxMessenger>().Publish(analyticsEventMessage);

                    ShowViewModel<CreateFundraisingPageViewModel>();
                });
            }
        }
    }
}
