/*
 * Campaign page data: charity and cause ids, page text, images, donation and fundraiser counts,
 * and target figures. The target, its percentage and the offline total are whole numbers.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models.Campaign
{
    public class CampaignDetails
    {
        public string CampaignPageName { get; set; }

        public string CampaignUrl { get; set; }

        public int CauseId { get; set; }

        public int CharityId { get; set; }

        public string CharityLogoUrl { get; set; }

        public string Currency { get; set; }

        public string Description { get; set; }

        public bool FundraisingEnabled { get; set; }

        public int Id { get; set; }

        public IEnumerable<Image> Images { get; set; }

        public int NumberOfDirectDonations { get; set; }

        public int NumberOfFundraisersConnected { get; set; }

        public string Story { get; set; }

        public int Target { get; set; }

        public int TargetPercentage { get; set; }

        /// <summary>
        /// Kept as text, like the fundraised and raised totals, so callers must parse it before
        /// doing arithmetic.
        /// </summary>
        public string TotalDonated { get; set; }

        public string TotalFundraised { get; set; }

        public int TotalOffline { get; set; }

        public string TotalRaised { get; set; }
    }
}
