 /*
  * Builds donation links asynchronously for three kinds of target, each with a different key: long
  * page id, int charity id and string crowdfunding id.
  */
 using System.Threading.Tasks;
 
namespace VELDAZA.Mobile.Core.Services
{
 	public interface ILinkService
 	{
	    Task<string> GetDonationLinkForFundraisingPage(long pageId);
 
	    Task<string> GetDonationLinkForCharity(int charityId);
 
	    Task<string> GetDonationLinkForCrowdfundingPage(string id);
	}
 }
