using Android.App;

namespace VELDAZA.Mobile.Droid.Views
{
    /// <summary>
    /// The screen the rate-the-app prompt opens for feedback. The code gives it no content of its
    /// own; back returns to the app.
    /// </summary>
    [Activity(Label = "BraneNo")]
    public class FeedbackView : Activity
    {
    }
}
