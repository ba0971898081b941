/*
 * Describes a charity by id, name, description, logo and page links, with a nested list of social
 * network entries that each pair a network name with a value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VELDAZA.Mobile.Core.Models
{
    public class Charity
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LogoUrl { get; set; }
        
        public string ProfilePageUrl { get; set; }

        public string PageShortName { get; set; }

        public SocialNetworkList SocialNetworkList { get; set; }
    }

    public class SocialNetworkList
    {
        public List<SocialNetworkDetails> SocialNetworks { get; set; }
    }

    public class SocialNetworkDetails
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
