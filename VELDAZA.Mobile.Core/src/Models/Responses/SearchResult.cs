namespace VELDAZA.Mobile.Core.Models.Responses
{
    /// <summary>
    /// One search hit as the API returns it inside a GroupedResult; SearchService maps it to a
    /// SearchResultItem.
    /// </summary>
    public class SearchResult
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Subtext { get; set; }

        public string Description { get; set; }

        public string CountryCode { get; set; }

        public string Logo { get; set; }

        public string LinkPath { get; set; }

        public string Link { get; set; }

        public string PitchFor { get; set; }

        public string OwnerFullName { get; set; }

        public string ProfileWhat { get; set; }

        public string ProfileWhy { get; set; }
    }
}
