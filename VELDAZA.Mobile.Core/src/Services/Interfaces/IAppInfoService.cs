 /*
  * Answers questions about the app and the device: version and build strings, the Facebook app id,
  * device and operating-system details, legal page URLs, locale, advertising identifier and screen
  * resolution.
  */
 using VELDAZA.Mobile.Core.Models;
 
 namespace VELDAZA.Mobile.Core.Services.Interfaces
 {
 	public interface IAppInfoService
 	{
	    string GetFullVersionString();
 
	    string GetVersion();
 
	    string GetBuild();
 
	    string GetFacebookAppId();
 
	    string GetDeviceManufacturer();
 
	    string GetDeviceName();
 
	    string GetDeviceModel();
 
	    string GetSystemName();
 
	    string GetSystemVersion();
 
	    string GetTermsOfServiceUrl();
 
	    string GetPrivacyPolicyUrl();
 
	    string GetUserLocaleIdentifier();
 
	    string GetAdvertisingIdentifier();
 
	    DeviceResolution Resolution { get; }
 
	    void OpenAppSettings();
	}
 }
