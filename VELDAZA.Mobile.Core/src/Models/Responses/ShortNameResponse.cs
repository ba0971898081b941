/*
 * Type starts as the NotFound name in text with an empty entity id, so an unfilled reply reads as
 * not found.
 */
using System.Net.Http;

namespace VELDAZA.Mobile.Core.Models.Responses
{
    public class ShortNameResponse
    {
        public ShortNameResponse()
        {
            Type = ShortNameType.NotFound.ToString();
            EntityId = "";
        }

        public string Type { get; set; }
        public string EntityId { get; set; }
    }
}
