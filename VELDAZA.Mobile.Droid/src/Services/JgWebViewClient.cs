using System;
using Android.Graphics;
using Android.Webkit;

namespace VELDAZA.Mobile.Droid.Services
{
    /// <summary>
    /// Keeps every page inside the web view and tells its owner when a page starts loading.
    /// </summary>
    public class JgWebViewClient : WebViewClient
    {
        public Action<string> PageLoadingStarted { get; set; }

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url);
            return true;
        }

        public override void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            PageLoadingStarted?.Invoke(url);
        }
    }
}
