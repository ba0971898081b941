/*
 * Identifies a remembered person by name and numeric id.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class RememberedPersonSummary
    {
        public string Name { get; set; }
        public int Id { get; set; }
    }
}
