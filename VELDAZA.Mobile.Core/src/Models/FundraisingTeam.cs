/*
 * Names a team by its short name, as listed in a fundraising page's Teams.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class FundraisingTeam
    {
        public string TeamShortName { get; set; }
    }
}
