/*
 * Extends the sharing details with Open Graph options: an object type, an action type and extra
 * named properties.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Models
{
    public class FacebookSharingDetails : SharingDetails
    {
        public bool IsOpenGraph { get; set; }

        public IDictionary<string, string> AdditionalProperties;

        public string ObjectType { get; set; }

        public string ActionType { get; set; }
    }
}
