using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Edits the thank-you message a fundraising page's donors get.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditThankYouMessageView : BaseView
    {
        public EditThankYouMessageView()
        {
            ResourceId = Resource.Layout.edit_thank_you_message_page;
        }
    }
}
