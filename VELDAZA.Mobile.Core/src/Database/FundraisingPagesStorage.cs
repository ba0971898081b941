/*
 * An SQLite row that keeps fundraising pages as a JSON string, with at most one row per email.
 */
using SQLite.Net.Attributes;
namespace VELDAZA.Mobile.Core.Database
{
    public class FundraisingPagesStorage
    {
        [PrimaryKey]
        public string Email { get; set; }
        public string PagesJson { get; set; }

        public FundraisingPagesStorage()
        {
        }
    }
}
