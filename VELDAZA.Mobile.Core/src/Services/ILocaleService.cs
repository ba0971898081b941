 /*
  * Exposes the device's region code as a read-only string.
  */
 namespace VELDAZA.Mobile.Core.Services
 {
 	public interface ILocaleService
 	{
	    string DeviceRegionCode { get; }
	}
 }
