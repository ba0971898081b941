/*
 * Extends the charity summary with full profile data: categories, contact and registration
 * details, impact statements, SMS appeals and the amounts offered as donation prompts. Each prompt
 * turns its free-text type into an enum value and a frequency phrase for display.
 */
using System;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models
{
    public class CharityDetails : Charity
    {
        public List<string> Categories { get; set; }

        public DateTime DateAddedToBraneNo { get; set; }

        public List<DonationPromptModel> DonationDisplayAmounts { get; set; }

        public string EmailAddress { get; set; }

        public string ImpactStatementWhat { get; set; }

        public string ImpactStatementWhy { get; set; }

        public string Keywords { get; set; }

        public List<MobileAppeal> MobileAppeals { get; set; }

        /// <summary>
        /// The new modifier hides Charity.ProfilePageUrl rather than overriding it, so code holding
        /// the object as a Charity reads and writes a separate value from code holding it as
        /// CharityDetails.
        /// </summary>
        public new string ProfilePageUrl { get; set; }

        public string RegistrationNumber { get; set; }

        public string ThankyouMessage { get; set; }

        public string WebsiteUrl { get; set; }

        public string SmsShortName { get; set; }

        public string LogoAbsoluteUrl { get; set; }

        public string CurrencyCode { get; set; }

        /// <summary>
        /// Starts DonationDisplayAmounts as an empty list so a newly built instance can be iterated
        /// or added to without a null check.
        /// </summary>
        public CharityDetails()
        {
            DonationDisplayAmounts = new List<DonationPromptModel>();
        }
    }       

    public class DonationPromptModel
    {
        public decimal Amount { get; set; }

        public string Description { get; set; }

        public string DonationPromptType { get; set; }

        public string Name { get; set; }

        public string DisplayAmount { get; set; }

        /// <summary>
        /// Falls back to SingleDonation when DonationPromptType is null, empty or fails
        /// Enum.TryParse, which is case-sensitive here: "Monthly" gives Monthly while "monthly"
        /// gives SingleDonation.
        /// </summary>
        public DonationPromptTypes Prompt
        {
            get
            {
                DonationPromptTypes donationPromptType;
                return string.IsNullOrEmpty(DonationPromptType) || !Enum.TryParse(DonationPromptType, out donationPromptType) ? DonationPromptTypes.SingleDonation : donationPromptType;
            }
        }

        /// <summary>
        /// Only Monthly and Weekly produce a phrase, so single donations and any other prompt type
        /// show no frequency suffix.
        /// </summary>
        public string FrequencyText
        {
            get
            {
                switch (Prompt)
                {
                    case DonationPromptTypes.Monthly:
                        return "a month";
                    case DonationPromptTypes.Weekly:
                        return "a week";
                    default:
                        return string.Empty;
                }
            }
        }
    }

    public class MobileAppeal
    {
        public string Name { get; set; }

        public string SmsCode { get; set; }
    }
}
