/*
 * Two-part page summary: what the money is for and why.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FundraisingPageSummary
    {
        public string PageSummaryWhat { get; set; }
        public string PageSummaryWhy { get; set; }
    }
}
