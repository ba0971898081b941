 /*
  * Declares one asynchronous lookup of a campaign's details by charity name and campaign name,
  * returned inside a ServiceResponse.
  */
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models.Campaign;
 using VELDAZA.Mobile.Core.Models.Responses;
 
 namespace VELDAZA.Mobile.Core.Services.Campaign
 {
 	public interface ICampaignService
 	{
		Task<ServiceResponse<CampaignDetails>> GetCampaignDetails(string charityName, string campaignName);
	}
 }
