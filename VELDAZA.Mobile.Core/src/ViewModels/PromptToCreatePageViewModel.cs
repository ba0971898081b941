/*
 * A view model whose single command navigates to the fundraising page creation screen.
 * Configuration settings are passed through to the ActivityViewModel base.
 */
using System.Windows.Input;
using VELDAZA.Mobile.Core.Configuration;
using VELDAZA.Mobile.Core.ViewModels.Feed;
using VELDAZA.Mobile.Core.ViewModels.PageCreation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace VELDAZA.Mobile.Core.ViewModels
{
    public class PromptToCreatePageViewModel : ActivityViewModel, IPromptToCreatePageViewModel
    {
        public PromptToCreatePageViewModel(IEnvironmentConfigurationSettings configurationSettings) : base(configurationSettings)
        {
        }

        public ICommand CreatePageCommand
        {
            // Each read builds a new MvxCommand, so two reads of the property return distinct
            // command instances.
            get
            {
                return new MvxCommand(() =>
                {
                    ShowViewModel<CreateFundraisingPageViewModel>();
                });
            }
        }
    }
}
