/*
 * Single-value editor whose Init takes a title, the value, a validation regex and an error
 * message.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels
{
  public interface IEditDetailViewModel
  {
    string Detail { get; set; }
    string Title { get; set; }
    bool CanSaveChanges { get; set; }
    ICommand DismissEditDetailCommand { get; }
    ICommand SaveChangesCommand { get; }
    void Init(string title, string detail, string validationRegex, string validationErrorMessage);
  }
}
