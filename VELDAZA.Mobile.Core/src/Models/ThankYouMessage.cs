/*
 * Holds the text of a thank-you message.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class ThankYouMessage
    {
        public string ThankYou { get; set; }
    }
}
