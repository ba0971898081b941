/*
 * Donation frequencies; SingleDonation aliases OneOff, so both names share value one.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public enum DonationPromptTypes
    {
        Unknown = 0,
        OneOff,
        Weekly,
        Monthly,
        SingleDonation = OneOff
    }
}
