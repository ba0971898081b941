using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.Services.Interfaces
{
	/// <summary>
	/// Wraps the MiraTra SDK so shared code can record analytics without depending on a
	/// platform library.
	/// </summary>
	public interface IMiraTraSdkWrapper
	{
		string Identity { get; set; }
		/// <summary>
		/// Links two identities so events recorded under each are attributed to one person.
		/// </summary>
		void Alias(string firstIdentity, string secondIdentity);
		/// <summary>
		/// Event properties are optional; null records the event name alone.
		/// </summary>
		void Record(string eventName, IDictionary<string, string> eventProperties = null);
		/// <summary>
		/// Write-only: properties can be set but never read back through this contract.
		/// </summary>
		IDictionary<string, string> Properties { set; }
    void AutoRecordInstalls();
    void AutoSetHardwareProperties();
    void AutoSetAppProperties();
    void AutoRecordAppLifeCycle();
  }  
}
