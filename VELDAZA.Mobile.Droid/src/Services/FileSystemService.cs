/*
 * Stores files in the app's cache folder and reads back pictures the camera saved into a shared
 * pictures folder. GetScaledLatestPictureCapturedAsync chains the other members: it picks the
 * newest non-empty file, decodes it, scales it with ScaleBitmapDownIfTooBig, rotates it with
 * FixOrientation and encodes it as PNG. DeleteCapturedImagesAsync empties that same folder once
 * the picture is no longer needed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Media;
using VELDAZA.Mobile.Core.Services.Interfaces;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// The app's cache folder, and the pictures the camera saves for the app (IntentFactory
    /// points the camera at CapturedImagesDirectory).
    /// </summary>
    public class FileSystemService : IFileSystemService
    {
        private const int MaxImageSize = 2048;

        public static string CapturedImagesDirectory
        {
            // Reading this creates the folder when it is absent and leaves an existing one as it
            // is, so callers always get a path that exists.
            get { return Directory.CreateDirectory(System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath, "BraneNo")).FullName; }
        }

        public string CacheDirectoryPath
        {
            get { return Application.Context.CacheDir.AbsolutePath; }
        }

        public void SaveFileToCacheDirectory(byte[] file, string fileName, string subDirectory)
        {
            // A null subDirectory writes into the cache root, and a file with the same name is
            // overwritten.
            var folder = Directory.CreateDirectory(System.IO.Path.Combine(CacheDirectoryPath, subDirectory ?? string.Empty)).FullName;
            File.WriteAllBytes(System.IO.Path.Combine(folder, fileName), file);
        }

        public async Task<byte[]> RetrieveFileFromCacheDirectory(string fileName, string subDirectory)
        {
            var path = System.IO.Path.Combine(CacheDirectoryPath, subDirectory ?? string.Empty, fileName);
            // A missing file gives null rather than an exception, and the read runs on the thread
            // pool.
            return File.Exists(path) ? await Task.Run(() => File.ReadAllBytes(path)).ConfigureAwait(false) : null;
        }

        /// <summary>
        /// The newest picture the camera saved, scaled down and turned upright, as PNG bytes;
        /// null when there is none.
        /// </summary>
        public async Task<byte[]> GetScaledLatestPictureCapturedAsync()
        {
            // Zero-length files are skipped so that a file the camera has not finished writing is
            // not picked; the newest is chosen by last write time.
            var latest = new DirectoryInfo(CapturedImagesDirectory).GetFiles().Where(f => f.Length > 0).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            if (latest == null)
                return null;

            var bitmap = await BitmapFactory.DecodeFileAsync(latest.FullName).ConfigureAwait(false);
            // Null means the file could not be decoded as an image.
            if (bitmap == null)
                return null;
            // The EXIF orientation is read from the original file, so scaling first does not
            // affect which rotation is applied.
            bitmap = FixOrientation(latest.FullName, ScaleBitmapDownIfTooBig(bitmap));
            using (var stream = new MemoryStream())
            {
                // PNG is lossless, so the quality value of 100 does not change the output.
                await bitmap.CompressAsync(Bitmap.CompressFormat.Png, 100, stream).ConfigureAwait(false);
                return stream.ToArray();
            }
        }

        public Bitmap ScaleBitmapDownIfTooBig(Bitmap bitmap)
        {
            if (bitmap == null || (bitmap.Width <= MaxImageSize && bitmap.Height <= MaxImageSize))
                return bitmap;
            // The longer side sets the scale. For example, 4000×3000 gives 2048/4000 = 0.512,
            // which produces 2048×1536; the casts truncate any fractions.
            var scale = (float)MaxImageSize / Math.Max(bitmap.Width, bitmap.Height);
            return Bitmap.CreateScaledBitmap(bitmap, (int)(bitmap.Width * scale), (int)(bitmap.Height * scale), true);
        }

        /// <summary>
        /// Turns the bitmap upright as the picture file's EXIF orientation says.
        /// </summary>
        public Bitmap FixOrientation(string path, Bitmap bitmap)
        {
            var orientation = (Orientation)new ExifInterface(path).GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
            // Only the three pure rotations are handled; any other EXIF value, flips included,
            // maps to 0 and the bitmap is returned unchanged.
            int degrees = orientation == Orientation.Rotate90 ? 90 : orientation == Orientation.Rotate180 ? 180 : orientation == Orientation.Rotate270 ? 270 : 0;
            if (degrees == 0)
                return bitmap;
            var matrix = new Matrix();
            matrix.PostRotate(degrees);
            return Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
        }

        public Task DeleteCapturedImagesAsync()
        {
            return Task.Run(() =>
            {
                // Every file in the folder is deleted, whatever saved it; subfolders are left
                // alone.
                foreach (var file in new DirectoryInfo(CapturedImagesDirectory).GetFiles())
                    file.Delete();
            });
        }
    }
}
