/*
 * Two-level screen resolution choice; Normal is the zero default.
 */
namespace VELDAZA.Mobile.Core
{
	public enum DeviceResolution
	{
		Normal,
		High
	}
}
