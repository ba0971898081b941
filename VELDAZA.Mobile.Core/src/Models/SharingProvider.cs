/*
 * Share channels; AddToAny and NA alias Default, so all three equal zero.
 */
namespace VELDAZA.Mobile.Core.Models
{
    public enum SharingProvider
	{
		Default,
		Facebook,
		FacebookMessenger,
		Twitter,
		Message,
		Email,
		Whatsapp,
		AddToAny = Default,
		NA = Default
	}
}
