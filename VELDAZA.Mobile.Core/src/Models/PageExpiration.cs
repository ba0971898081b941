/*
 * Holds the date and time at which a page expires.
 */
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class PageExpiration
    {
        public DateTime ExpiryDate { get; set; }
    }
}
