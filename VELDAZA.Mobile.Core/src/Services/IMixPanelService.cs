 /*
  * Declares a single asynchronous call that passes on a push device token.
  */
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 using VELDAZA.Mobile.Core.Models.Domain;
 using VELDAZA.Mobile.Core.Models.Responses;
 using VELDAZA.Mobile.Core.Services.DataAccess;
 
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface IMixPanelService
 	{
	    Task SetPushDeviceToken(string deviceToken);
	}
 }
