using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Edits one account detail (the e-mail address) and hands the new value back.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditDetailView : BaseView
    {
        public EditDetailView()
        {
            ResourceId = Resource.Layout.edit_detail_page;
        }
    }
}
