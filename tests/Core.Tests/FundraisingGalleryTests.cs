/*
 * Covers the owner and visitor paths through a page's photo gallery. The owner uploads raw bytes
 * from the page, opens the gallery at the new image, makes it the cover, deletes it and closes the
 * gallery. Each step is awaited through the gallery's Finished events and the page's image list,
 * and the server is read back at the end. On another user's page the gallery shows no options, and
 * delete and set-default leave both gallery and server with the one image.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Core.Tests.Harness;
using VELDAZA.Mobile.Core.Services;
using VELDAZA.Mobile.Core.ViewModels.Fundraising;
using Xunit;

namespace Core.Tests
{
    /// <summary>The page's photo gallery: add, make cover, delete, and who may.</summary>
    public class FundraisingGalleryTests
    {
        [Fact]
        public async Task TheOwnerAddsAPhotoMakesItTheCoverAndDeletesIt()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "jane-runs-london");
            var service = h.Resolve<IFundraisingService>();

            // Three bytes are enough, because the local server's StoreFile keeps whatever bytes it
            // gets under a new name ending in .jpg.
            page.AddImagesToGalleryCommand.Execute(new List<byte[]> { new byte[] { 1, 2, 3 } });
            // A count of 2 means run.png plus the upload; the wait also requires that no image is
            // still uploading.
            await CoreHarness.WaitUntil(() => page.FundraisingPage.Media.Images.Count == 2 && !page.GalleryImages.Any(i => i.IsUploading));
            // The upload is the only image with RawImage set, which tells it apart from run.png.
            var added = page.GalleryImages.Single(i => i.RawImage != null);
            var gallery = Fundraising.Follow<FundraisingGalleryViewModel>(h, () => page.ShowGalleryFromImage.Execute(added));
            // OwnPage has no value until the gallery knows whether the page is the user's, so
            // ShowOptions is read only after that.
            await CoreHarness.WaitUntil(() => gallery.OwnPage.HasValue);
            Assert.True(gallery.ShowOptions);
            Assert.Equal(added.Image.FileName, gallery.SelectedImage.FileName);

            var updated = false;
            gallery.FinishedUpdatingDefaultImage += (s, e) => updated = e.Success;
            gallery.SetImageAsDefault.Execute(null);
            // PrimaryImage is matched by its end, the uploaded file name.
            await CoreHarness.WaitUntil(() => updated && page.PrimaryImage.EndsWith(added.Image.FileName));

            var deleted = false;
            gallery.FinishedDeletingImage += (s, e) => deleted = e.Success;
            gallery.DeleteImage.Execute(null);
            await CoreHarness.WaitUntil(() => deleted && page.FundraisingPage.Media.Images.Count == 1);
            gallery.Dismiss.Execute(null);

            Assert.Single(gallery.Images);
            Assert.Equal(new[] { "run.png" }, (await service.GetFundraisingPageImagesAsync("jane-runs-london")).Data.Select(i => i.FileName));
            Assert.DoesNotContain(page.GalleryImages, i => i.Image?.FileName == added.Image.FileName);
            Assert.Single(h.Dispatcher.Closed);
        }

        [Fact]
        public async Task AnotherUsersGalleryOffersNoOptionsAndChangesNothing()
        {
            using var h = await CoreHarness.StartAsync();
            await h.SignInAsync();
            var page = await Fundraising.OpenAsync(h, "tom-cycles");

            // Index 0 opens the gallery at the page's first image, bike.png.
            var gallery = Fundraising.Follow<FundraisingGalleryViewModel>(h, () => page.ShowGallery.Execute(0));
            await CoreHarness.WaitUntil(() => gallery.OwnPage.HasValue);
            gallery.DeleteImage.Execute(null);
            gallery.SetImageAsDefault.Execute(null);

            Assert.False(gallery.ShowOptions);
            Assert.Equal("bike.png", gallery.SelectedImage.FileName);
            Assert.Single((await h.Resolve<IFundraisingService>().GetFundraisingPageImagesAsync("tom-cycles")).Data);
            Assert.Single(gallery.Images);
        }
    }
}
