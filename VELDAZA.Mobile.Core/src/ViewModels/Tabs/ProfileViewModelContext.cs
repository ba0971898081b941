/*
 * Names the two profile contexts, with aliases for each.
 */
namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
    public enum ProfileViewModelContext
    {
        Donation,
        Pages,
        /// <summary>
        /// The aliases share the values of Donation or Pages, so they compare as equal.
        /// </summary>
        Donations = Donation,
        Mypages = Pages,
        MyDonations = Donation
    }
}
