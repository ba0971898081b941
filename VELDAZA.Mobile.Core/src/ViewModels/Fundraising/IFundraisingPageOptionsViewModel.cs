/*
 * Contract for a fundraising page's options screen: expiry and offline-amount values, notification
 * preferences and thank-you message. It has commands to extend, close, delete, update or dismiss,
 * and events raised after extending and after offline-amount updates.
 */
using System;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IFundraisingPageOptionsViewModel
  {
    event EventHandler FinishedExtendingPage;

    event EventHandler FinishedUpdatingOfflineAmount;

    FundraisingPageDetails FundraisingPage { get; set; }
    string ThankYouMessage { get; set; }
    string ExpiryDate { get; }
    bool IsPageExpired { get; }
    string AmountRaisedOfflineWithCurrency { get; }
    string AmountRaisedOffline { get; }
    NotificationPreferences NotificationPreferences { get; set; }

    ICommand Dismiss { get; }
    ICommand ExtendPageByPeriod { get; }
    ICommand ExtendPageByDate { get; }
    ICommand ClosePageCommand { get; }
    ICommand DeletePage { get; }
    ICommand UpdateOfflineAmount { get; }
    ICommand UpdateNotificationPreferences { get; }
    ICommand EditThankYouMessage { get; }

    /// <summary>
    /// Takes the page as a string, while FundraisingPage is the typed property.
    /// </summary>
    void Init(string fundraisingPage);
  }
}
