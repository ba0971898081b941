/*
 * Both public constructors, for code and for layout XML, make the bar indeterminate.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// The app's spinner: an indeterminate progress bar.
    /// </summary>
    public class JgProgressBar : ProgressBar
    {
        public JgProgressBar(Context context) : base(context)
        {
            Indeterminate = true;
        }

        public JgProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Indeterminate = true;
        }

        /// <summary>
        /// Runtime constructor for wrapping an existing Java object; it sets nothing of its own.
        /// </summary>
        protected JgProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
