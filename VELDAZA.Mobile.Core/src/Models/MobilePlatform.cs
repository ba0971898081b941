/*
 * Device platform; Unknown is the zero default.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum MobilePlatform
	{
		Unknown,
		iOS,
		Android,
	}
}
