/*
 * Stacks a toolbar above a WebView in a vertical layout, and exposes for binding the web view, its
 * client, the toolbar's visibility and the loaded URL. The toolbar's navigation button steps back
 * through the web view's history.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using VELDAZA.Mobile.Droid.Services;

namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// A web view of the app's website, with a toolbar (back) above it that can be hidden. Url
    /// loads a page; links stay inside it.
    /// </summary>
    public class BraneNoWebView : LinearLayout
    {
        private readonly WebView _webView;
        private readonly Android.Support.V7.Widget.Toolbar _toolbar;

        public BraneNoWebView(Context context) : this(context, null)
        {
        }

        public BraneNoWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
            _toolbar = new Android.Support.V7.Widget.Toolbar(context);
            // Does nothing when the web view has no page to go back to.
            _toolbar.NavigationClick += (sender, e) => { if (_webView.CanGoBack()) _webView.GoBack(); };
            AddView(_toolbar);
            _webView = new WebView(context);
            _webView.Settings.JavaScriptEnabled = true;
            _webView.Settings.DomStorageEnabled = true;
            // Kept in the property so callers reach the same client instance that the web view
            // uses.
            WebViewClient = new JgWebViewClient();
            _webView.SetWebViewClient(WebViewClient);
            AddView(_webView);
        }

        /// <summary>
        /// Runtime constructor for an existing Java object; it leaves the toolbar and web view
        /// unset.
        /// </summary>
        protected BraneNoWebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public JgWebViewClient WebViewClient { get; private set; }

        public WebView WebView
        {
            get { return _webView; }
        }

        public bool ToolbarVisible
        {
            get { return _toolbar.Visibility == ViewStates.Visible; }
            set { _toolbar.Visibility = value ? ViewStates.Visible : ViewStates.Gone; }
        }

        public string Url
        {
            get { return _webView.Url; }
            set
            {
                // Null, empty or the current URL is ignored, so setting the same value again does
                // not reload the page.
                if (!string.IsNullOrEmpty(value) && value != _webView.Url)
                    _webView.LoadUrl(value);
            }
        }
    }
}
