/*
 * A SwipeRefreshLayout subclass that adds no behaviour, with the constructors Android needs to
 * create it from code, from layout XML or from an existing Java object.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Util;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// The app's pull-to-refresh layout.
    /// </summary>
    public class JgSwipeRefreshLayout : SwipeRefreshLayout
    {
        /// <summary>
        /// Passes null attributes, as when the view is built without XML.
        /// </summary>
        public JgSwipeRefreshLayout(Context context) : this(context, null)
        {
        }

        public JgSwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected JgSwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
