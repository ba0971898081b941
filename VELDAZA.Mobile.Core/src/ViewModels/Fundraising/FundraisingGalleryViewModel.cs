/*
 * Shows a page's images one at a time, starting from a serialized page and an image index given to
 * Init. The page owner can make the selected image the cover or delete it. Both actions pass
 * through CanChange (image, owner, network, analytics) and Run (indicator, service call, error
 * message). On success they update the local page copy and publish a message naming the page. In
 * every case they then raise an event with the outcome for the view. Dismiss publishes
 * GalleryDismissedMessage before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Messages.UI.Fundraising;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.Models.Responses;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
    /// <summary>
    /// Outcome passed to FinishedUpdatingDefaultImage and FinishedDeletingImage. Image is the one
    /// captured when the command started, even if the selection has moved since.
    /// </summary>
    public class ImageUpdateEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public Image Image { get; set; }
    }

    /// <summary>
    /// The images of a page, one shown at a time. The owner may make the selected image the cover
    /// or delete it; the page hears of both, and of the gallery closing, through messages.
    /// </summary>
    public class FundraisingGalleryViewModel : FundraisingViewModelBase, IFundraisingGalleryViewModel
    {
        private ObservableCollection<Image> _images;
        private Image _selectedImage;

        /// <summary>
        /// Both events fire after every attempt that passed CanChange, successful or not. They
        /// never fire when CanChange refuses.
        /// </summary>
        public event EventHandler<ImageUpdateEventArgs> FinishedUpdatingDefaultImage;
        public event EventHandler<ImageUpdateEventArgs> FinishedDeletingImage;

        public FundraisingGalleryViewModel(IMvxMessenger messenger, IUserService userService, INetworkReachabilityService networkReachabilityService, IFundraisingService fundraisingService, IBrowserService browserService, ISerializationHelper serializationHelper)
            : base(messenger, userService, networkReachabilityService, fundraisingService, browserService, serializationHelper)
        {
        }

        /// <summary>
        /// The base setter raises OwnPage but not ShowOptions, which depends on it. The base Init
        /// re-sets FundraisingPage once the user is loaded, and that passes through here too, so
        /// ShowOptions refreshes then as well.
        /// </summary>
        public override FundraisingPageDetails FundraisingPage
        {
            get { return base.FundraisingPage; }
            set
            {
                base.FundraisingPage = value;
                RaisePropertyChanged(() => ShowOptions);
            }
        }

        public ObservableCollection<Image> Images
        {
            get { return _images; }
            set
            {
                _images = value;
                RaisePropertyChanged(() => Images);
            }
        }

        public Image SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                _selectedImage = value;
                RaisePropertyChanged(() => SelectedImage);
            }
        }

        /// <summary>
        /// Kept exactly as passed to Init, even when it is out of range and SelectedImage is
        /// therefore null.
        /// </summary>
        public int? InitialSelectedImageIndex { get; private set; }

        /// <summary>
        /// Only the page owner gets the cover and delete options.
        /// </summary>
        public bool ShowOptions
        {
            // OwnPage stays null until both the user and the page are loaded, so the options stay
            // hidden until then.
            get { return OwnPage == true; }
        }

        public ICommand DeleteImage
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Captured before the await, so a selection change during the call does not
                    // change which image is removed or reported.
                    var image = SelectedImage;
                    if (!CanChange(image, AnalyticsEvent.FRP_Gallery_Delete_Image_Tapped))
                        return;

                    var success = await Run("Deleting image...", () => FundraisingService.DeleteImageAsync(FundraisingPage.PageShortName, image));
                    if (success)
                    {
                        // The index is read before removal. With three images, deleting index 2
                        // leaves Count 2, and Math.Min(2, 1) selects the new last image. Deleting
                        // index 0 selects the image that moved into slot 0. Deleting the only
                        // image gives index -1, and ElementAtOrDefault returns null.
                        var index = Images.IndexOf(image);
                        Images.Remove(image);
                        // Images is a separate copy of the page's list, so the image must also be
                        // removed from the page details; Media and Images may be null.
                        FundraisingPage.Media?.Images?.Remove(image);
                        SelectedImage = Images.ElementAtOrDefault(Math.Min(index, Images.Count - 1));
                        Messenger.Publish(new FundraisingPageImageDeletedMessage(this, FundraisingPage.PageShortName) { DeletedImage = image });
                    }
                    FinishedDeletingImage?.Invoke(this, new ImageUpdateEventArgs { Success = success, Image = image });
                });
            }
        }

        public ICommand SetImageAsDefault
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var image = SelectedImage;
                    if (!CanChange(image, AnalyticsEvent.FRP_Gallery_Make_Cover_Photo_Tapped))
                        return;

                    var success = await Run(Strings.Saving_Changes, () => FundraisingService.SetDefaultImageAsync(FundraisingPage.PageShortName, image));
                    if (success)
                    {
                        // The local page details get the whole image, while the message carries
                        // only its FileName.
                        FundraisingPage.Image = image;
                        Messenger.Publish(new FundraisingPageDefaultImageUpdatedMessage(this, FundraisingPage.PageShortName) { DefaultImage = image.FileName });
                    }
                    FinishedUpdatingDefaultImage?.Invoke(this, new ImageUpdateEventArgs { Success = success, Image = image });
                });
            }
        }

        public ICommand Dismiss
        {
            get
            {
                return new MvxCommand(() =>
                {
                    Messenger.Publish(new GalleryDismissedMessage(this, FundraisingPage?.PageShortName));
                    Close(this);
                });
            }
        }

        /// <summary>
        /// Changes need an image, the owner and a network; the tap is recorded once they are met.
        /// </summary>
        private bool CanChange(Image image, AnalyticsEvent analyticsEvent)
        {
            // These two refusals return without any message or analytics.
            if (image == null || !ShowOptions)
                return false;

            if (!IsNetworkAvailable)
            {
                Messenger.Publish(new NoNetworkErrorMessage(this, "Please make sure you're connected before trying again."));
                return false;
            }

            var analyticsMessage = new AnalyticsEventMessage(this, analyticsEvent);
            analyticsMessage.EventProperties.Add("pageShortName", FundraisingPage.PageShortName);
            Messenger.Publish(analyticsMessage);
            return true;
        }

        /// <summary>
        /// Success is true only when the call returns a response whose Success is true. An
        /// exception is logged and counted as failure. The indicator is hidden before the standard
        /// error is published, so callers never publish one themselves.
        /// </summary>
        private async Task<bool> Run(string message, Func<Task<ServiceResponse>> call)
        {
            var success = false;
            ShowActivityIndicator(message);
            try
            {
                success = (await call()).Success;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            HideActivityIndicator();

            if (!success)
                PublishStandardErrorMessage();
            return success;
        }

        public void Init(string serializedFundraisingPage, int selectedImageIndex)
        {
            // The base Init is async void and returns before the user lookup ends, so OwnPage and
            // ShowOptions may still be unset when this method finishes.
            Init();

            FundraisingPage = SerializationHelper.DeserializeObject<FundraisingPageDetails>(serializedFundraisingPage);
            // A null page, media or image list gives an empty collection rather than null, so
            // later IndexOf and Count calls have something to work on.
            Images = new ObservableCollection<Image>(FundraisingPage?.Media?.Images ?? new List<Image>());
            InitialSelectedImageIndex = selectedImageIndex;
            // ElementAtOrDefault returns null for any index outside the list, including a negative
            // one.
            SelectedImage = Images.ElementAtOrDefault(selectedImageIndex);
        }
    }
}
