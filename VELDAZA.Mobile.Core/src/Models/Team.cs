/*
 * A team's short name and display name.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class Team
    {
        public string TeamShortName { get; set; }

        public string Name { get; set; }
    }
}
