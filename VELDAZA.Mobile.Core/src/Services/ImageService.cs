/*
 * Loads images as byte arrays by URL, first from an "Images" cache directory on the device and
 * then by download, and writes successful downloads back to that cache. A request that finds a
 * download for the same URL already registered awaits that task instead of starting another. The
 * current user's profile photo is cached under the user's email instead of a name taken from the
 * URL, and saving it publishes a change message. Downloads show and hide the network activity
 * indicator through the messenger, and most failures are published as messages instead of thrown.
 */
using System.Net.Http;
using System.Threading.Tasks;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.Messages;
using VELDAZA.Mobile.Core.Messages.Api;
using VELDAZA.Mobile.Core.Messages.UI;
using VELDAZA.Mobile.Core.Services.DataAccess;
using VELDAZA.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using ModernHttpClient;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System;
using VELDAZA.Mobile.Core.ThreadsafeCollections;
using VELDAZA.Mobile.Core.Models;

namespace VELDAZA.Mobile.Core.Services
{
    public class ImageService : IImageService
	{
		private readonly MvvmCross.Plugins.Messenger.IMvxMessenger messenger;
		private readonly IUserService userService;
		private readonly IFileSystemService fileSystemService;
		/// <summary>
		/// One HttpClient with the native message handler serves every download of this instance.
		/// </summary>
		private readonly HttpClient httpClient = new HttpClient(new NativeMessageHandler());
		/// <summary>
		/// Maps an image URL to its in-flight download. The entry is removed after the awaited
		/// download returns.
		/// </summary>
		private readonly ThreadSafeDictionary<string, Task<byte[]>> runningTask;
		private const string ImageDirectory = "Images";
		private object _lock = new object();

		/// <summary>
		/// Dependencies come from the Mvx service locator, so they must be registered before this
		/// service is built.
		/// </summary>
		public ImageService()
		{
            messenger = Mvx.Resolve<MvvmCross.Plugins.Messenger.IMvxMessenger>();
            userService = Mvx.Resolve<IUserService>();
			fileSystemService = Mvx.Resolve<IFileSystemService>();
			this.runningTask = new ThreadSafeDictionary<string, Task<byte[]>>();
		}

		public async Task<byte[]> LoadFromUrl(string url)
		{
		    string imageUrl = url;
			// Empty or non-absolute URLs return null before any cache or network access.
			if (string.IsNullOrWhiteSpace(imageUrl) || !Uri.IsWellFormedUriString(url,UriKind.Absolute))
				return null;

			byte[] image = null;

			try
			{
				// A cache read failure is reported and treated as a miss.
				image = await fileSystemService.RetrieveFileFromCacheDirectory(this.GetCacheFilename(imageUrl), ImageDirectory).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// just intercept this so it doesn't crash the app
				messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
			}

			// A zero-length cached file also counts as a miss and leads to a download.
			if (image == null || image.Length == 0)
			{
                try
                {
                    Task<byte[]> runningImageDownloadTask;
                    lock(_lock)
                   {
                       // Leaves runningImageDownloadTask null when no download is registered for
                       // this URL.
                       this.runningTask.TryGetValue(imageUrl,out runningImageDownloadTask);
                    }

                    if (runningImageDownloadTask != null)
                    {
                        // A finished task's Result is read directly; otherwise the task is
                        // awaited. A faulted shared task throws into the catch below either way.
                        if (runningImageDownloadTask.IsCompleted)
                        {
                            image = runningImageDownloadTask.Result;
                        }
                        else
                        {
                            image = await runningImageDownloadTask;
                        }
                    }
                    else
                    {
                        var downloadTask = this.DownloadImage(imageUrl);
                        if (downloadTask != null)
                        {
                            lock(_lock)
                            {
                                this.runningTask[imageUrl] = downloadTask;
                            }
                            image = await downloadTask.ConfigureAwait(false);
                            if (image != null && image.Length != 0)
                            {
                                // Only non-empty downloads are cached, under the name built by
                                // GetCacheFilename.
                                this.SaveImageToCacheDirectory(image, GetCacheFilename(imageUrl));
                            }

                            lock(_lock)
                            {
                                this.runningTask.Remove(imageUrl);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The URL is attached to the exception's Data before it is reported.
                    e.Data["image url"] = imageUrl;

                    // just intercept this so it doesn't crash the app
                    messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
                }
            }
			return image;
		}

		public async Task<byte[]> GetCurrentUserProfilePhoto()
		{
			byte[] image = null;
			var user = await userService.GetCurrentUser();
			if (user != null)
			{
				try
				{
					// Uses the email as the file name, so the photo can be found without knowing
					// its URL.
					image = await fileSystemService.RetrieveFileFromCacheDirectory(user.Email, ImageDirectory).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					// just intercept this so it doesn't crash the app
					messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
				}
			}
			return image;
		}

		/// <summary>
		/// As an async void method, it cannot be awaited by callers. The cache write and the
		/// message happen whenever the download completes.
		/// </summary>
		public async void SaveCurrentUserProfilePhoto(string url)
		{
			byte[] image = null;
			try
			{
				image = await DownloadImage(url);
			}
			catch(Exception e)
			{
                e.Data["profile image url"] = url;

				// just intercept this so it doesn't crash the app
				messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));
			}

			// DownloadImage returns null on failure, so nothing is saved and no message is
			// published.
			if (image != null)
			{
				var user = await userService.GetCurrentUser().ConfigureAwait(false);
				if (user != null && !string.IsNullOrWhiteSpace (user.Email)) 
				{
					SaveImageToCacheDirectory(image, user.Email);
                    // The message carries the downloaded bytes themselves.
                    messenger.Publish(new CurrentUserProfilePhotoChangedMessage(this) { Image = image });
				}
			}
		}

		private async Task<byte[]> DownloadImage(string url)
		{
			if (string.IsNullOrWhiteSpace(url) || !Uri.IsWellFormedUriString(url,UriKind.Absolute))
				return null;

            // A URL starting with "//" gets "http:" put in front.
            if (url.StartsWith("//"))
            {
                url = "http:"+url;
            }

			byte[] imageData = null;

            messenger.Publish(new ShowNetworkActivityIndicatorMessage(this));
			try
			{
				var response = await httpClient.GetAsync(url);
				if (response.IsSuccessStatusCode)
				{
					imageData = await response.Content.ReadAsByteArrayAsync();
				}
			}
			catch (Exception e)
			{
				e.Data["image url"] = string.IsNullOrWhiteSpace(url) ? "Unknown" : url;

				// just intercept this so it doesn't crash the app
                messenger.Publish(new SendExceptionToRaygunAndXamarinInsightsMessage(this, e));

				// The activity indicator shown above is hidden before this early return.
				messenger.Publish(new HideNetworkActivityIndicatorMessage(this));
				return null;
			}

            // A non-success status also reaches this hide and returns null.
            messenger.Publish(new HideNetworkActivityIndicatorMessage(this));

			return imageData;
		}

		private void SaveImageToCacheDirectory(byte[] image, string fileName)
		{
			this.fileSystemService.SaveFileToCacheDirectory(image, fileName, ImageDirectory);
		}

		/// <summary>
		/// The cache name is the URL's "template" query value plus an underscore, followed by the
		/// file name StringHelper takes from the URL. With template=small the name starts "small_",
		/// so each template gets its own cache entry.
		/// </summary>
		private string GetCacheFilename(string url)
		{
			var sb = new StringBuilder();
			var kvps = StringHelper.ParseQueryString(url);
			if (kvps != null)
			{
				// The key comparison ignores case under the current culture.
				var templateKvp = kvps.FirstOrDefault(kvp => kvp.Key.Equals("template",StringComparison.CurrentCultureIgnoreCase));
				if (!string.IsNullOrWhiteSpace(templateKvp.Value))
				{
					sb.Append(templateKvp.Value + "_");
				}
			}
			sb.Append(StringHelper.GetFilenameFromUrlString(url));
			return sb.ToString();
		}
	}
}
