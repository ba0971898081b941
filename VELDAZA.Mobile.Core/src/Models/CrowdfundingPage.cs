/*
 * Models a crowdfunding page for lists and in full detail, plus its location, owner, pitch and
 * story parts. The list model can be built from the detail model, copying id, dates, name, status,
 * pitch, pledged amount and the first image. Both types work out progress against the pitch target
 * from the pledged amount, giving zero when the target is zero.
 */
using System;
using VELDAZA.Mobile.Core.Helpers;
using VELDAZA.Mobile.Core.ThreadsafeCollections;

namespace VELDAZA.Mobile.Core.Models
{
    public class CrowdfundingPage
    {
        private CrowdfundingPageDetails _crowdfundingPageDetails;
        public CrowdfundingPage()
        {

        }
        /// <summary>
        /// Needs a non-null details object; Location, Owner, UserId, ProfileImageUrl and Raised are
        /// not copied and keep their defaults.
        /// </summary>
        public CrowdfundingPage(CrowdfundingPageDetails crowdfundingPageDetails)
        {
            CrowdfundingPageDetails = crowdfundingPageDetails;
            PageId = crowdfundingPageDetails.Id;
             CreatedDate = crowdfundingPageDetails.Created;
            EndDate = crowdfundingPageDetails.EndDate;
            Name = crowdfundingPageDetails.Name;
            Status = crowdfundingPageDetails.Status;
            Pitch = crowdfundingPageDetails.Pitch;
            Pledged =  crowdfundingPageDetails.Pledged;
            // Only the first image is kept; a null or empty list leaves Image null.
            if (crowdfundingPageDetails.Images != null && crowdfundingPageDetails.Images.Count > 0)
                Image = crowdfundingPageDetails.Images[0];
        }
        public CrowdfundingPageDetails CrowdfundingPageDetails
        {
            get { return _crowdfundingPageDetails; }
            set { _crowdfundingPageDetails = value; }
        }

        public Image Image { get; set; }
        public string Location { get; set; }
        public string PageId { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public string UserId { get; set; }
        public string ProfileImageUrl { get; set; }
        public  CrowdfundingPageStatus Status { get; set; }
        public Pitch Pitch { get; set; }

        public AmountWithCurrency Raised { get; set; }
        public AmountWithCurrency Pledged { get; set; }
        public decimal TotalRaisedPercentageOfCrowdfundingTarget
        {
            get {
                // Uses Pledged, not Raised, and needs Pitch, its Amount and Pledged to be
                // non-null; e.g. 250 pledged against a 1000 target gives 25.
                return Pitch.Amount.Amount == Decimal.Zero
                        ? Decimal.Zero
                        : (Pledged.Amount/Pitch.Amount.Amount)*100;
            }
        }
    }

    public class CrowdfundingPageDetails
    {
        public System.DateTime ActivationDate { get; set; }
        public VELDAZA.Mobile.Core.Models.AmountWithCurrency Pledged { get; set; }
        public VELDAZA.Mobile.Core.Models.AmountWithCurrency Raised { get; set; }
        public object CategoryId { get; set; }
        public System.DateTime Created { get; set; }
        public System.DateTime EndDate { get; set; }
        public string CauseId { get; set; }
        public string Id { get; set; }
        public VELDAZA.Mobile.Core.Models.Location Location { get; set; }
        public string Name { get; set; }
        public VELDAZA.Mobile.Core.Models.Owner Owner { get; set; }
        public VELDAZA.Mobile.Core.Models.Pitch Pitch { get; set; }
        public VELDAZA.Mobile.Core.Models.CrowdfundingPageStatus Status { get; set; }
        public VELDAZA.Mobile.Core.Models.Story Story { get; set; }
        /// <summary>
        /// Thread-safe list whose first entry the list model takes as its image.
        /// </summary>
        public ThreadSafeList<VELDAZA.Mobile.Core.Models.Image> Images { get; set; }

        public decimal TotalRaisedFractionOfCrowdfundingTarget
        {
            get
            {
                // Same ratio as the percentage below but unscaled, e.g. 250 pledged of 1000 gives
                // 0.25; a zero target returns zero instead of throwing a divide-by-zero error.
                return Pitch.Amount.Amount == Decimal.Zero
                        ? Decimal.Zero
                        : (Pledged.Amount / Pitch.Amount.Amount);
            }
        }
        public decimal TotalRaisedPercentageOfCrowdfundingTarget
        {
            get
            {
                return Pitch.Amount.Amount == Decimal.Zero
                        ? Decimal.Zero
                        : (Pledged.Amount / Pitch.Amount.Amount) * 100;
            }
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Holds two image links by size, unlike the key/value list used on accounts.
    /// </summary>
    public class ProfileImageUrls
    {
        public string OriginalSize { get; set; }
        public string Size150x150Face { get; set; }
    }

    public class Owner
    {
        public string Bio { get; set; }
        public string Name { get; set; }
        public string UserId { get; set; }
        public ProfileImageUrls ProfileImageUrls { get; set; }
    }

    public class Pitch
    {
        public string For { get; set; }
        public AmountWithCurrency Amount { get; set; }
        public override string ToString()
        {
            // Formats the amount through AmountWithCurrency.ToString, e.g. "We're raising $1,000
            // to build a well"; a null Amount leaves an empty slot.
            return string.Format("We're raising {0} to {1}", Amount, For);
        }
    }

    public class Story
    {
        public object FinalReportText { get; set; }
        public string Problem { get; set; }
        public override string ToString()
        {
            // Returns only the problem text; a null Problem gives an empty string.
            return string.Format("{0}", Problem);
        }
    } 
}
