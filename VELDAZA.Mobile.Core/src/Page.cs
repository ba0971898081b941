/*
 * Data for a fundraising page, its event and its creator. PhotoURL normalises on assignment: a
 * value starting with "//" is stored with "http:" in front, so reads return the stored, normalised
 * form. Cause.LargeLogoUrl normalises only when read.
 */
using System;
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core
{
    public class Page
    {
        string _photoUrl;

        public string PageId { get; set; }
        public string Title { get; set; }
        public string What { get; set; }
        public string Why { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// EventId exists both here and inside Event, and nothing keeps the two values in step.
        /// </summary>
        public Event Event { get; set; }
        public string EventId { get; set; }
        public List<string> Images { get; set; }
        public Creator Creator { get; set; }
        /// <summary>
        /// TargetAmount is non-nullable, while the raised amounts and donation counts are nullable,
        /// so a missing value stays distinguishable from zero.
        /// </summary>
        public decimal TargetAmount { get; set; }
        public decimal? AmountRaised { get; set; }
        public decimal? GiftAidAmount { get; set; }
        public double? TextDonations { get; set; }
        public int? NumberOfDonations { get; set; }
        public DateTime CreatedDateTime { get; set; }
        public string PhotoURL { get {
                return this._photoUrl; 
            }
            set {
                if (value != null && value.StartsWith ("//")) {
                    this._photoUrl = "http:" + value; 
                } else {
                    this._photoUrl = value;
                }
            } }
    }

    /// <summary>
    /// Event is a struct, so Page.Event is never null. An unset event is a value whose strings are
    /// all null.
    /// </summary>
    public struct Event
    {
        public string EventId { get; set; }
        public string EventName { get; set; }
        public string EventType { get; set; }
        public string EventCategory { get; set; }
    }

    public class Creator
    {
        public Guid UserGuid { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FacebookId { get; set; }
        public string Photo { get; set; }
        public List<Actor> ActorSource { get; set; }
    }
}
