 /*
  * Toast placement; Top is 0 and so is default(ToastPosition), though IUserInteraction.Toast
  * defaults to Bottom.
  */
 namespace VELDAZA.Mobile.Core.Services
 {
 	public enum ToastPosition
 	{
	    Top,
	    Middle,
	    Bottom
	}
 }
