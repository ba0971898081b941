 /*
  * Gives the SQLite.Net data layer the database path and platform binding for the device.
  */
 using SQLite.Net.Interop;
 
 namespace VELDAZA.Mobile.Core.Services.DataAccess
 {
 	public interface IPlatform
 	{
	    string DatabasePath { get; }
 
	    ISQLitePlatform SqlitePlatform { get; }
	}
 }
