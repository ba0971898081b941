using Android.App;
using Android.Content.PM;
using Android.OS;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using VELDAZA.Mobile.Core.Models;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// A fundraising page's images: a tapped image becomes the selected one, which the owner makes
    /// the cover photo or deletes.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FundraisingGalleryView : BaseView
    {
        public FundraisingGalleryView()
        {
            ResourceId = Resource.Layout.fundraising_gallery_page;
        }

        FundraisingGalleryViewModel GalleryViewModel
        {
            get { return ViewModel as FundraisingGalleryViewModel; }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var images = FindViewById<MvxListView>(Resource.Id.fundraising_gallery_images);
            images.ItemClick = new MvxCommand<Image>(image => GalleryViewModel.SelectedImage = image);
        }
    }
}
