/*
 * Describes which account type an email address has.
 */
using System;

namespace VELDAZA.Mobile.Core.Models
{
    public class EmailAccountInfo
    {
        public EmailAccountInfo() { }

        public string AccountType { get; set; }

        public bool AccountExists
        {
            // Only "None", in any case, means absent, so a null AccountType counts as existing.
            get { return !string.Equals(AccountType, "None", StringComparison.OrdinalIgnoreCase); }
        }

        public bool IsBraneNoAccount
        {
            // Case-sensitive, unlike the check above.
            get { return string.Equals(AccountType, "BraneNo"); }
        }
    }
}
