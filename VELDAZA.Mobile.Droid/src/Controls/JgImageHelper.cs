/*
 * Turns an image URL or a resource id into a Bitmap delivered through ImageChanged. Setting
 * ImageUrl starts an async download through the image service, while ResourceId decodes at once. A
 * download is raised only if its URL is still the current one when it ends. Dispose drops all
 * subscribers.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using MvvmCross.Platform.Core;
using MvvmCross.Plugins.Messenger;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Services;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// Loads the bitmap for a URL through the image service (cached on disk) or for a drawable
    /// resource, and raises ImageChanged with it; a newer request supersedes an older one.
    /// </summary>
    public class JgImageHelper : IJgImageHelper
    {
        private readonly IImageService _imageService;
        private readonly IMvxMessenger _messenger;
        private string _imageUrl;
        private int _resourceId;

        public JgImageHelper(IImageService imageService, IMvxMessenger messenger)
        {
            _imageService = imageService;
            _messenger = messenger;
        }

        public event EventHandler<MvxValueEventArgs<Bitmap>> ImageChanged;

        public Context Context { get; set; }
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                // An unchanged URL starts no new load.
                if (_imageUrl == value) return;
                _imageUrl = value;
                // Returns before the load ends; the result arrives through ImageChanged.
                LoadUrlAsync(value);
            }
        }

        public int ResourceId
        {
            get { return _resourceId; }
            set
            {
                _resourceId = value;
                // Zero or a missing Context stores the id without raising anything; otherwise
                // decoding runs on the caller's thread.
                if (value != 0 && Context != null)
                    ImageChanged?.Invoke(this, new MvxValueEventArgs<Bitmap>(BitmapFactory.DecodeResource(Context.Resources, value)));
            }
        }

        private async void LoadUrlAsync(string url)
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method, and so ImageChanged, run off
                // the caller's thread; an empty URL loads nothing.
                var bytes = string.IsNullOrEmpty(url) ? null : await _imageService.LoadFromUrl(url).ConfigureAwait(false);
                // A later URL may have been set while this one loaded.
                if (bytes == null || bytes.Length == 0 || url != _imageUrl) return;
                ImageChanged?.Invoke(this, new MvxValueEventArgs<Bitmap>(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length)));
            }
            catch (Exception ex)
            {
                // Errors are published as a message, not rethrown, since an async void method has
                // no caller to catch them.
                _messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, ex));
            }
        }

        public void Dispose()
        {
            ImageChanged = null;
        }
    }
}
