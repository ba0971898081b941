/*
 * Declares a disposable image helper that takes an image URL or resource id, a Context and maximum
 * width and height, and reports bitmaps through ImageChanged.
 */
using System;

using Android.Content;
using Android.Graphics;
using MvvmCross.Platform.Core;

namespace VELDAZA.Mobile.Droid.Controls
{
    public interface IJgImageHelper : IDisposable
    {
        string ImageUrl { get; set; }
        int ResourceId { get; set; }
        Context Context { get; set; }

        event EventHandler<MvxValueEventArgs<Bitmap>> ImageChanged;

        int MaxWidth { get; set; }
        int MaxHeight { get; set; }
    }
}
