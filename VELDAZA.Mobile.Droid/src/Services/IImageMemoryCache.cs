/*
 * Declares an asynchronous in-memory bitmap cache keyed by string, with an optional factory passed
 * to lookups, plus per-key removal and full clearing.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using System;
using System.Threading.Tasks;

namespace VELDAZA.Mobile.Droid.Services
{
    public interface IImageMemoryCache
    {
        Task<Bitmap> GetBitmapAsync(string key, Func<Task<Bitmap>> create = null);

        Task AddAsync(string key, Bitmap bitmap);

        void Remove(string key);

        void Clear();
    }
}
