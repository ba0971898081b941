/*
 * User opt-ins for donation alerts, fundraising tips and regular updates.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public class NotificationPreferences
    {
        public bool DonationAlerts { get; set; }
        public bool FundraisingTips { get; set; }
        public bool RegularUpdates { get; set; }
    }
}
