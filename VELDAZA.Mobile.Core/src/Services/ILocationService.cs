 /*
  * Resolves the device's current location to a country code string, asynchronously.
  */
 using System.Net.Http;
 using System.Threading.Tasks;
 using HtmlAgilityPack;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.Models.Responses;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface ILocationService
 	{
		Task<string> GetCurrentLocationCountryCodeAsync();
 	}
 }
