 /*
  * One analytics back end: it records events with string properties, sets or clears the user's
  * identity, adds traits, and increments a numeric property or tracks revenue.
  */
 using System.Collections.Generic;
 
 namespace VELDAZA.Mobile.Core.Services.Interfaces
 {
 	public interface IAnalyticsProvider
 	{
	    void RecordEvent(AnalyticsEvent analyticsEvents, IDictionary<string, string> eventProperties);
 
	    void SetIdentity(string email, IdentityContext context = IdentityContext.Login);
 
	    void AddTraits(IDictionary<string, string> traits);
 
	    void ClearIdentity();
 
	    void Increment(string property, float amount);
 
	    void TrackRevenue(float amount);
	}
 }
