 /*
  * Contract for asynchronous local storage: a user is stored and read by email, a user's
  * fundraising pages also by email, images as raw bytes by id, and any other object under a string
  * key.
  */
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.ThreadsafeCollections;
 
 namespace VELDAZA.Mobile.Core.Services.DataAccess
 {
 	public interface IStorageRepository
 	{
	    Task SaveUserAsync(User user);
 
	    Task<User> GetUserAsync(string email);
 
	    Task SaveFundraisingPagesAsync(string email, ThreadSafeList<FundraisingPage> pages);
 
	    Task<ThreadSafeList<FundraisingPage>> GetFundraisingPagesAsync(string email);
 
	    Task SaveImageAsync(string id, byte[] image);
 
	    Task<byte[]> GetImageAsync(string id);
 
	    /// <summary>
	    /// T must have a public parameterless constructor, so types such as string or arrays cannot
	    /// be saved or read through these two methods.
	    /// </summary>
	    Task SaveAsync<T>(string key, T data) where T: new();
 
	    Task<T> GetAsync<T>(string key) where T: new();
 
	    Task<int> CountAsync<T>() where T : class;
	}
 }
