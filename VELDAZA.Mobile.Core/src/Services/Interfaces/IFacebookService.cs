 /*
  * Wraps Facebook sign-in, profile, log-out, event logging and app invites. Login comes in an
  * awaitable and a callback form, and CheckFacebookLoginResult returns the outcome synchronously.
  */
 using System.Threading.Tasks;
 using VELDAZA.Mobile.Core.Models;
 
 namespace VELDAZA.Mobile.Core.Services.Interfaces
 {
 	public interface IFacebookService
 	{
	    Task OpenFacebookLoginAsync(System.Action completionHandler  = null);
 
	    void OpenFacebookLogin(System.Action completionHandler = null);
 
	    FacebookLoginResult CheckFacebookLoginResult();
 
	    void GetUserProfile(System.Action<FacebookProfile> completionHandler);
 
	    void Logout();
 
	    void LogEvent(string eventName);
 
	    void SendAppInvite(System.Action<FacebookAppInviteResult> completion);
	}
 }
