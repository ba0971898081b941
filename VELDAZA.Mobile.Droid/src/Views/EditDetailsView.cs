using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The account's details: e-mail, address and password, each opening its own editor.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditDetailsView : BaseView
    {
        public EditDetailsView()
        {
            ResourceId = Resource.Layout.edit_details_page;
        }
    }
}
