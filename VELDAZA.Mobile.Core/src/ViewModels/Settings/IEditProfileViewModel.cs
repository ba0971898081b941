/*
 * Contract for profile editing: image upload and removal, name labels and read-only names, the
 * Account, uploading and can-save flags, and a save command. It raises validation-failure and
 * image-removed events and has an awaitable Init.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.ViewModels.Settings
{
  public interface IEditProfileViewModel
  {
    ICommand UploadProfileImageCommand { get; }
    ICommand RemoveProfileImageCommand { get; }
    ICommand SaveChangesCommand { get; }
    event EventHandler<NamesValidationEventArgs> ValidationFailed;
    event EventHandler ProfileImageRemoved;
    string Profile { get; }
    string ProfilePictureItemName { get; }
    string FirstNameItemName { get; }
    string LastNameItemName { get; }
    string FirstName { get; }
    string LastName { get; }
    Account Account { get; set; }
    bool ImageUploading { get; set; }
    bool CanSaveChanges { get; set; }
    string Title { get; }
    Task Init();
  }
}
