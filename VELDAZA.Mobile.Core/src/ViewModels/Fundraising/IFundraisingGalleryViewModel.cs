/*
 * Contract for a fundraising page's image gallery: the page and its Images, the selected image,
 * and commands to delete an image, set a default image or dismiss. Completion events for deleting
 * and setting the default carry ImageUpdateEventArgs.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Contracts;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
  public interface IFundraisingGalleryViewModel : ISharable
  {
    event EventHandler<ImageUpdateEventArgs> FinishedUpdatingDefaultImage;

    event EventHandler<ImageUpdateEventArgs> FinishedDeletingImage;

    User CurrentUser { get; }
    FundraisingPageDetails FundraisingPage { get; set; }
    bool? OwnPage { get; }
    ObservableCollection<Image> Images { get; set; }
    Image SelectedImage { get; set; }
    /// <summary>
    /// Nullable, unlike the int index Init takes, so read it with a null check.
    /// </summary>
    int? InitialSelectedImageIndex { get; }
    bool ShowOptions { get; }

    ICommand DeleteImage { get; }
    ICommand SetImageAsDefault { get; }
    ICommand Dismiss { get; }

    void Init(string serializedFundraisingPage, int selectedImageIndex);
  }
}
