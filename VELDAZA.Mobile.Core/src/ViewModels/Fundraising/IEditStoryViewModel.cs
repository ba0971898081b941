/*
 * Story editor for one page: Init supplies the page short name and story, SaveStoryCommand saves,
 * and FinishedSavingStory reports the outcome through StorySaveResultArgs.
 */
using System;
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IEditStoryViewModel
  {
    event EventHandler<StorySaveResultArgs> FinishedSavingStory;

    string PageShortName { get; set; }
    string Story { get; set; }
    bool IsNetworkAvailable { get; }

    ICommand SaveStoryCommand { get; }

    void Init(string pageShortName, string story);
  }
}
