/*
 * Details-editing enum, with None as zero, and a contract for the details screen with password,
 * address and email commands, labels, the Account and a Facebook-user flag.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
  public enum EditingDetail
  { 
    None, 
    FirstName,
    LastName,
    EmailAddress
  }
  
  public interface IEditDetailsViewModel
  {
    ICommand ChangePasswordCommand { get; }
    ICommand EditAddressCommand { get; }
    ICommand EditEmailAddressCommand { get; }
    string AddressItemName { get; }
    string EmailAddressItemName { get; }
    string ChangePasswordItemName { get; }
    Account Account { get; set; }
    bool IsFacebookUser { get; set; }
    Task Init();
  }
}
