/*
 * Contract for posting an update to a fundraising page, with a character limit, cancel and post
 * commands, and a PostUpdateFailed event.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IPostFundraisingUpdateViewModel
  {
    string Title { get; set; }
    int MaxCharacters { get; }
    string Update { get; set; }
    string PageShortName { get; set; }
    long PageId { get; set; }
    FundraisingPageDetails FundraisingPage { get; set; }
    ICommand Cancel { get; }
    ICommand PostUpdateCommand { get; }

    void Init(string fundraisingPage);
    event EventHandler PostUpdateFailed;
  }
}
