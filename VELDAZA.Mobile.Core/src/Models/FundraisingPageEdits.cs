/*
 * Holds pending edits to a fundraising page, pairing editable values with per-field error strings
 * so validation results can be shown by the title, target, story, summary, images and offline
 * amount.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FundraisingPageEdits
    {
        public string PageTitle { get; set; }
        public string PageTitleError { get; set; }
        public FundraisingTarget Target { get; set; }
        public string TargetError { get; set; }
        public string Story { get; set; }
        public string StoryError { get; set; }
        public FundraisingPageSummary Summary { get; set; }
        public string SummaryError { get; set; }
        public string ProfileImageError { get; set; }
        public string DefaultFundraisingImageError { get; set; }

        public decimal OfflineAmount { get; set; }
        public string OfflineAmountError { get; set; }
    }
}
