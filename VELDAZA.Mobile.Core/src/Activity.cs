/*
 * Plain data holders for feed entries. An Activity gathers what one entry can refer to (a Page, a
 * Cause, a Campaign, a Project, donations, trending cards and actors) and is tagged by
 * ActivityType. Campaign describes a campaign summary. Neither type holds logic, and any member
 * left unset stays null or default.
 */
using System;
using System.Collections.Generic;
using VELDAZA.Mobile.Core.Models.Feed;

namespace VELDAZA.Mobile.Core
{
    public class Activity
    {
        public int Index { get; set; }
        public Page Page { get; set; }
        public List<FeedDonation> Donations { get; set; }
		public Cause Cause { get; set; }
        public FeedActivityType ActivityType { get; set; }
        /// <summary>
        /// ActivityDate is kept as a raw string, unlike Campaign.DateExpired, so no date parsing
        /// happens in this type.
        /// </summary>
        public string ActivityDate { get; set; }
        public List<Actor> ActorSources { get; set; }
        public string CreatorPrivacy { get; set; }
		public string CardId { get; set; }
		public List<TrendingCard> Cards { get; set; }
        public Campaign Campaign { get; set; }
        public Project Project { get; set; }
        public bool IsActivityCreatedByUser { get; set; }
    }

    public class Campaign
    {
        public string CampaignId { get; set; }
        public string Url { get; set; }
        public string CampaignName { get; set; }
        public string CampaignSummaryStatement { get; set; }
        public string CampaignTarget { get; set; }
        public string Currency { get; set; }
        public string HeroImage { get; set; }
        public DateTime DateExpired { get; set; }
    }
}
