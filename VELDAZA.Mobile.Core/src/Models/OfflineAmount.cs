/*
 * Wraps a single decimal amount, the offline total.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class OfflineAmount
    {
        public decimal Amount { get; set; }
    }
}
