/*
 * An AppCompat image view that loads its picture through an IJgImageHelper from the MvvmCross
 * container, by URL or by resource id, and can crop each bitmap to a circle. Init reads the bound
 * source and a default image from the layout attributes. The image properties forward to the
 * helper, which is created on first use and raises ImageChanged with a bitmap. That event posts
 * SetImageBitmap to the main looper, which checks the bitmap and, when Circle is set, replaces it
 * with BitmapHelper.GetCircleBitmap's output. Setting an empty URL falls back to
 * DefaultImageResourceId.
 */
using System;
using Android.Runtime;
using Android.Util;
using Android.Support.V7.Widget;
using MvvmCross.Binding.Droid.ResourceHelpers;
using VELDAZA.Mobile.Droid;
using Android.Content;
using MvvmCross.Platform.Core;
using MvvmCross.Platform;
using Android.OS;
using Android.Graphics;
using VELDAZA.Mobile.Droid.Extensions;

namespace VELDAZA.Mobile.Droid.Controls
{
    public class JgImageView : AppCompatImageView
    {
        private Context _context;
        /// <summary>
        /// 0 means no default image; the resource id setters ignore 0.
        /// </summary>
        private int _defaultImageResourceId = 0;
        /// <summary>
        /// Held in pixels, already scaled from dp by the setter.
        /// </summary>
        private int _circleBorder = 0;
        private IJgImageHelper _imageHelper;

        public JgImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public JgImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            
        }

        public JgImageView(Context context) : this(context, null)
        {
            
        }

        protected JgImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        private void Init(Context context, IAttributeSet attrs)
        {
            _context = context;

            // The MvxBind source value is read as a URL, or as a resource id when it references one.
            var ta = context.ObtainStyledAttributes(attrs, MvxAndroidBindingResource.Instance.ImageViewStylableGroupId);

            for (var i = 0; i < ta.IndexCount; ++i)
            {
                var attribute = ta.GetIndex(i);

                if (attribute == MvxAndroidBindingResource.Instance.SourceBindId)
                {
                    // Both forms are read from the same attribute: the string form sets ImageUrl
                    // and the resource form sets ImageResourceId. GetResourceId gives 0 for a
                    // plain string, and ImageResourceId ignores 0.
                    ImageUrl = ta.GetString(attribute);
                    ImageResourceId = ta.GetResourceId(attribute, 0);
                }              
            }

            // Recycle hands the attribute array back to the framework before ta is reused for the
            // second attribute set.
            ta.Recycle();

            ta = context.ObtainStyledAttributes(attrs, Resource.Styleable.JG_Mobile_Droid_Controls_JgImageView);

            // Index 0 of the custom styleable is the default image, or 0 when the layout does not
            // set it.
            DefaultImageResourceId = ta.GetResourceId(0, 0);

            ta.Recycle();
        }

        public int DefaultImageResourceId {
            get
            {
                return _defaultImageResourceId;
            }
            set
            {
                _defaultImageResourceId = value;
                // A non-zero default is loaded at once, so setting it also replaces the picture
                // currently shown.
                if (_defaultImageResourceId != 0)
                {
                    ImageResourceId = _defaultImageResourceId;
                }
            }
        }

        public bool Circle { get; set; } = false;

        public int CircleBorder
        {
            get
            {
                return _circleBorder;
            }
            set
            {
                // Converts dp to pixels and drops the fraction: 1 at density 1.5 gives 1, and at
                // density 3.0 gives 3. The getter returns this pixel value, not the dp that was
                // set.
                _circleBorder = (int)(Resources.DisplayMetrics.Density * value);
            }
        }

        public string ImageUrl 
        {
            get
            {
                return ImageHelper?.ImageUrl;
            }
            set
            {
                if (ImageHelper == null) return;
                ImageHelper.ImageUrl = value;                
                // With no picture the default image shows again.
                if (string.IsNullOrEmpty(value)) ImageResourceId = DefaultImageResourceId;
            }
        }

        public int ImageResourceId
        {
            get
            {
                if (ImageHelper == null) return 0;
                return ImageHelper.ResourceId;
            }
            set
            {
                // 0 counts as no resource and leaves the current image in place.
                if (value == 0 || ImageHelper == null) return;
                // The helper gets this view's Context before the id so the resource is resolved
                // against this view.
                ImageHelper.Context = Context;
				ImageHelper.ResourceId = value;
			}
        }

        public override void SetImageResource(int resId)
        {
            // Sends resource images set by code or by the framework through the helper instead of
            // ImageView's own loading.
            ImageResourceId = resId;
        }

        /// <summary>
        /// Unlike the ImageResourceId setter, this passes 0 through and uses the caller's context.
        /// </summary>
        public void SetImageBitmapFromResource(Context context, int resourceId)
        {
            if (ImageHelper == null) return;
            ImageHelper.Context = context;
            ImageHelper.ResourceId = resourceId;
        }

        public int MaxWidth {
            get
            {
                // Reading or writing this property creates the helper if it does not exist yet.
                return ImageHelper.MaxWidth;
            }
            set
            {
                ImageHelper.MaxWidth = value;
            }
        }

        public int MaxHeight {
            get
            {
                return ImageHelper.MaxHeight;
            }
            set
            {
                ImageHelper.MaxHeight = value;
            }
        }  

        public override void SetImageBitmap(Bitmap bm)
        {
            // A zero handle means the Java view has already been released, so a late ImageChanged
            // callback does nothing.
            if (Handle == IntPtr.Zero) return;                         

            if (bm != null)
            {
                // A released or recycled bitmap cannot be drawn, so it is dropped. A null bitmap
                // passes on and clears the image.
                if (bm.Handle == IntPtr.Zero || bm.IsRecycled)
                {
                    return; 
                }
            }           

            if (Circle)
            {
                // GetCircleBitmap disposes bm and returns a new square bitmap, or null when bm is
                // null.
                base.SetImageBitmap(BitmapHelper.GetCircleBitmap(bm, CircleBorder));
                return;
			}
						
            base.SetImageBitmap(bm);
        }

        public IJgImageHelper ImageHelper
        {
            get {
                if (_imageHelper == null)
                {
                    // Resolved lazily from the MvvmCross container and given the context saved in
                    // Init; the event is subscribed once, when the helper is created.
                    _imageHelper = Mvx.Resolve<IJgImageHelper>();
                    _imageHelper.Context = _context;
                    _imageHelper.ImageChanged += ImageHelperOnImageChanged;
                }                         
                return _imageHelper;
            }
        }

        private void ImageHelperOnImageChanged(object sender, MvxValueEventArgs<Bitmap> e)
        {
            // Posting to the main looper runs the bitmap change and the redraw on the UI thread,
            // whichever thread raised the event.
            using (var handler = new Handler(Looper.MainLooper))
            {
                handler.Post(() =>
                {
                    SetImageBitmap(e.Value);
                    Invalidate();
                });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The helper exists only if it was accessed at some point, hence the null check.
                _imageHelper?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
