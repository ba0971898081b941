 /*
  * Keeps a local search index: single items are added directly, and the feed, the user's pages,
  * crowdfunding pages and donations each have their own refresh call.
  */
 using VELDAZA.Mobile.Core.Models.Domain;
 using System.Threading.Tasks;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface ILocalSearchIndexService
 	{
	    Task AddToIndexAsync(LocalSearchIndexItem item);
 
	    Task UpdateFeedItemsAsync();
 
	    Task UpdateMyPageItemsAsync();
 
	    Task UpdateMyCrowdfundingPageItemsAsync();
 
	    Task UpdateMyDonationItemsAsync();
 
	    Task DeleteItemsAsync(string domain = null);
	}
 }
