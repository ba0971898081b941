/*
 * Caches bitmaps in one shared instance, keyed by string, in a thread-safe dictionary.
 * GetBitmapAsync can fill a missing entry from a factory the caller passes, while AddAsync, Remove
 * and Clear manage entries directly.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Android.Graphics;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Decoded bitmaps kept in memory by key, for the whole app; cleared when memory runs low.
    /// </summary>
    public class ImageMemoryCache : IImageMemoryCache
    {
        private readonly ConcurrentDictionary<string, Bitmap> _bitmaps = new ConcurrentDictionary<string, Bitmap>();

        public static ImageMemoryCache Instance { get; } = new ImageMemoryCache();

        public async Task<Bitmap> GetBitmapAsync(string key, Func<Task<Bitmap>> create = null)
        {
            Bitmap bitmap;
            // A hit returns the cached bitmap. A miss with no factory returns null without caching
            // anything.
            if (_bitmaps.TryGetValue(key, out bitmap) || create == null)
                return bitmap;
            bitmap = await create().ConfigureAwait(false);
            // A null result from the factory is not cached, so the next call with the same key
            // runs the factory again.
            if (bitmap != null)
                _bitmaps[key] = bitmap;
            return bitmap;
        }

        public Task AddAsync(string key, Bitmap bitmap)
        {
            // An existing entry for the key is replaced.
            _bitmaps[key] = bitmap;
            return Task.CompletedTask;
        }

        public void Remove(string key)
        {
            Bitmap bitmap;
            // Removing a key that is absent does nothing.
            _bitmaps.TryRemove(key, out bitmap);
        }

        public void Clear()
        {
            _bitmaps.Clear();
        }
    }
}
