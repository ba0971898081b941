/*
 * Copies the id, event, address, status, title and money fields of a fundraising page's details
 * into flat properties and keeps the full details alongside. The two currency properties pair an
 * amount with the page's currency symbol.
 */
using System;

namespace VELDAZA.Mobile.Core.Models
{
	public class FundraisingPage
	{
        /// <summary>
        /// A null pageDetails is stored as is and leaves every copied property at its default, such
        /// as PageId 0 and EventDate DateTime.MinValue.
        /// </summary>
        public FundraisingPage(FundraisingPageDetails pageDetails)
        {
            PageDetails = pageDetails;
            if (pageDetails != null)
            {
                this.PageId = (int) pageDetails.PageId;
                EventName = pageDetails.EventName;
                EventDate = pageDetails.EventDate;
                this.Domain = pageDetails.Domain;
                this.PageShortName = pageDetails.PageShortName;
                this.PageStatus = pageDetails.Status;
                this.PageTitle = pageDetails.Title;
                // The raised amount is the grand total excluding Gift Aid, not TotalRaisedOnline
                // or TotalRaisedOffline.
                this.RaisedAmount = PageDetails.GrandTotalRaisedExcludingGiftAid;
                this.TargetAmount = pageDetails.FundraisingTarget;
                this.CurrencySymbol = pageDetails.CurrencySymbol;
            }
        }

		public DateTime CreatedDate { get; set; }

		public int PageId { get; set; }

        public FundraisingPageDetails PageDetails { get; set; } 

        public string EventName { get; set; }

        public DateTime EventDate { get; set; }

        public string Domain { get; set; }

        public string PageShortName { get; set; }

        public FundraisingPageStatus PageStatus { get; set; }

        public string PageTitle { get; set; }

        public decimal RaisedAmount { get; set; }

        public decimal TargetAmount { get; set; }

        public string CurrencySymbol { get; set; }

        /// <summary>
        /// Builds a new object on each read from the current RaisedAmount and CurrencySymbol, so
        /// later changes to either show up.
        /// </summary>
        public AmountWithCurrency RaisedAmountWithCurrency { get { return new AmountWithCurrency(RaisedAmount, CurrencySymbol);} }

        public AmountWithCurrency TargetAmountWithCurrency { get { return new AmountWithCurrency(TargetAmount, CurrencySymbol); } }
	}
}
