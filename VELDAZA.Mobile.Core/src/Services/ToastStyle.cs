 /*
  * Toast styles in which Normal equals Notice and Bad equals Error, so neither pair can both
  * appear as case labels in one switch.
  */
 namespace VELDAZA.Mobile.Core.Services
 {
 	public enum ToastStyle
 	{
	    Custom,
	    Info,
	    Notice,
	    Warning,
	    Error,
	    Normal = Notice,
	    Bad = Error
	}
 }
