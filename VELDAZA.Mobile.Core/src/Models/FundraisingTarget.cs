/*
 * Target amount with its currency held as a string.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FundraisingTarget
    {
        public decimal Amount { get; set; }
        public string Currency { get; set; }
    }
}
