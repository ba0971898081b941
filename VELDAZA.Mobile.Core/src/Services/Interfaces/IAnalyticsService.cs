 /*
  * App-level analytics entry point that receives its providers through Initialize. It sets and
  * clears the user identity, adds common properties, and records donations and user properties.
  */
 using System.Collections.Generic;
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.ThreadsafeCollections;
 
 namespace VELDAZA.Mobile.Core.Services.Interfaces
 {
 	public interface IAnalyticsService
 	{
	    void SetUserIdentity(string id, IdentityContext context = IdentityContext.Login);
 
	    void ClearUserIdentity();
 
	    void AddCommonProperty(string key, string value, bool IsIdentityProperty = false);
 
	    Task RecordDonationMade(int donationId);
 
	    Task SetUserPropertiesAsync();
 
	    void Initialize(List<IAnalyticsProvider> providers);
	}
 }
