using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// A page of the website in the app (terms, privacy): the web view loads the view model's Url; the close button shows when it asks for one.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JGWebView : BaseView
    {
        public JGWebView()
        {
            ResourceId = Resource.Layout.jg_webview_page;
        }
    }
}
