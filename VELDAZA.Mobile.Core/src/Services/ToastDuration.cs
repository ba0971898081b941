 /*
  * Toast lengths whose underlying int values are 1000, 2500 and 8000, from Short up to Long.
  */
 namespace VELDAZA.Mobile.Core.Services
 {
 	public enum ToastDuration
 	{
	    Short = 1000,
	    Normal = 2500,
	    Long = 8000
	}
 }
