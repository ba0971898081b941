/*
 * An activity that only sets the edit-story layout, so what the screen does comes from that
 * layout's bindings.
 */
using Android.App;
using Android.Content.PM;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// Edits a fundraising page's story.
    /// </summary>
    [Activity(Label = "BraneNo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditStoryView : BaseView
    {
        public EditStoryView()
        {
            ResourceId = Resource.Layout.edit_story_page;
        }
    }
}
