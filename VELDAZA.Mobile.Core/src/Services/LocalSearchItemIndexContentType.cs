/*
 * String constants for local search content types and index domains, assigned to the ContentType
 * and IndexDomain fields of LocalSearchIndexItem.
 */
namespace VELDAZA.Mobile.Core.Services
{
    public class LocalSearchItemIndexContentType
    {
        /// <summary>
        /// These are static fields rather than constants, so any code can reassign them at run
        /// time.
        /// </summary>
        public static string Fundraising = "com.braneno.www.fundraising";
        public static string Crowdfunding = "com.braneno.www.crowdfunding";
        public static string Charity = "com.braneno.www.charity";
    }

    public class LocalSearchIndexDomains
    {
        /// <summary>
        /// The domain that new LocalSearchIndexItem instances receive.
        /// </summary>
        public static string Default = "braneno";
        public static string FeedItems = "braneno-feed";
        public static string MyPagesItems = "braneno-mypages";
		public static string MyCrowdfundingPages = "braneno-mycrowdfundingpages";
        public static string MyFundaisingDonations = "braneno-myfundraisingdonations";
		public static string MyCrowdfundingDonations = "braneno-mycrowdfundingdonations";
    }
}
