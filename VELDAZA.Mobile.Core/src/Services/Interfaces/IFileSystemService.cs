 /*
  * Saves and reads byte files in the cache directory, each named by file name and subdirectory;
  * saving is synchronous, reading asynchronous.
  */
 using System.Threading.Tasks;
 
 namespace VELDAZA.Mobile.Core.Services.Interfaces
 {
 	public interface IFileSystemService
 	{
	    void SaveFileToCacheDirectory(byte[] file, string fileName, string subDirectory);
 
	    Task<byte[]> RetrieveFileFromCacheDirectory(string fileName, string subDirectory);
 
	    string CacheDirectoryPath { get; }
	}
 }
