 /*
  * Declares only the add and delete members that ILocalSearchIndexService also declares, with
  * identical signatures.
  */
 using VELDAZA.Mobile.Core.Models.Domain;
 using System.Threading.Tasks;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface ILocalSearchIndexerService
 	{
	    Task AddToIndexAsync(LocalSearchIndexItem item);
 
	    Task DeleteItemsAsync(string domain = null);
	}
 }
