/*
 * Data for one trending feed card, grouping a Page and a Cause under a card id and a
 * TrendingActivityType.
 */
namespace VELDAZA.Mobile.Core
{
    public class TrendingCard
    {
        public Page Page { get; set; }
        public Cause Cause { get; set; }
        public string CardId { get; set; }
        public TrendingActivityType ActivityType { get; set; }
    }
}
