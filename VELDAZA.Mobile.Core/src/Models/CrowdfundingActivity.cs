/*
 * Models a paged list of crowdfunding activities, each a donation or an update, plus two
 * lower-case types describing experiment variants and their tweak settings. The list derives its
 * donation count from the total minus the updates it holds, and each activity is a bindable view
 * model whose donor name is never empty once set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.Models
{
    public class CrowdfundingActivities
    {
        public int TotalCount { get; set; }

        public List<CrowdfundingActivity> Activities { get; set; }
        public int DonationCount
        {
             get
             {
                 // Subtracts only the updates in Activities from the server total, e.g. TotalCount
                 // 50 with 3 updates loaded gives 47.
                 return TotalCount -
                     (Activities.Where(a => a.ActivityType == CrowdfundingActivityType.Update).Count());
             }
        }
        public CrowdfundingActivities()
        {
            Activities = new List<CrowdfundingActivity>();
        }

        public int Count { get; set; }

        public int PageSize { get; set; }

        public int PageNo { get; set; }
    }

    public class CrowdfundingActivity : MvxViewModel
    {
        private string _donorName;

        public DateTime ActivityDate { get; set; }

        public CrowdfundingActivityType ActivityType { get; set; }

        public AmountWithCurrency PledgedAmount { get; set; }

        public decimal? DonationId { get; set; }

        public string DonorName
        {
            get { return _donorName; }
            // Null or empty names are stored as "Anonymous", so the getter returns null only if
            // the setter was never called.
            set { _donorName = string.IsNullOrEmpty(value) ? "Anonymous" : value; }
        }

        public string Message { get; set; }

        public int ProjectActivityId { get; set; }

        public string ProjectId { get; set; }

        public string ProjectUpdateId { get; set; }

        public string UserId { get; set; }

        public string ProfileImage { get; set; }
    }

    public class Tweak
    {
        public string name { get; set; }
        public string encoding { get; set; }
        /// <summary>
        /// The @ escapes the C# keyword, so the property is named default.
        /// </summary>
        public int @default { get; set; }
        public object maximum { get; set; }
        public object value { get; set; }
        public object minimum { get; set; }
        public string type { get; set; }
    }

    public class Variant
    {
        public List<Tweak> tweaks { get; set; }
        public List<object> actions { get; set; }
        public int id { get; set; }
        public int experiment_id { get; set; }
    }
}
