/*
 * Models an activity feed and the project data its entries refer to: donor details, donation
 * amounts, creator, story, pitch and media links. The feed starts with an empty thread-safe
 * activity list and carries a total count, a building flag and pagination details for loading
 * further pages.
 */
using System;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Models.Feed
{
    public class Feed
    {
        public Feed()
        {
            Activities = new ThreadSafeList<Activity>();
        }

        public string Owner { get; set; }

        public ThreadSafeList<Activity> Activities { get; set; }

        public int TotalCount { get; set; }

        public bool IsBuilding { get; set; }

        public Pagination Pagination { get; set; }
    }

    public class Donator
    {
        public string FacebookId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Photo { get; set; }

      public Guid UserGuid { get; set; }
    }

    public class DonationAmount
    {
        public string Currency { get; set; }

        public decimal Amount { get; set; }
    }

    public class Project
    {
        public string ProjectId { get; set; }

        public string ProjectStatus { get; set; }

        public string ProjectShortName { get; set; }

        public int TotalNumberOfPledges { get; set; }

        /// <summary>
        /// Nullable, so a missing amount stays distinct from zero.
        /// </summary>
        public decimal? AmountRaised { get; set; }

        public Creator Creator { get; set; }

        public Story Story { get; set; }

        public Pitch Pitch { get; set; }

        public Media Media { get; set; }
    }

    /// <summary>
    /// Separate from the crowdfunding Story in the parent namespace; here every part, the final
    /// report included, is plain text.
    /// </summary>
    public class Story
    {
        public string Care { get; set; }

        public string Problem { get; set; }

        public string Deadline { get; set; }

        public string Money { get; set; }
        public string FinalReportText { get; set; }
    }

    /// <summary>
    /// Holds the target as a bare decimal with no currency, unlike the crowdfunding pitch.
    /// </summary>
    public class Pitch
    {
        public string PitchBecause { get; set; }

        public string PitchFor { get; set; }

        public decimal TargetAmount { get; set; }
    }

    public class Media
    {
        public string InitialImageUrl { get; set; }

        public string CompletionImageUrl { get; set; }
    }
}
