/*
 * Result of an authentication check: the consumer id and whether access was granted.
 */
namespace VELDAZA.Mobile.Core.Models.Domain
{
    public class Authentication
    {
        public int ConsumerId { get; set; }

        public bool Authorized { get; set; }
    }
}
