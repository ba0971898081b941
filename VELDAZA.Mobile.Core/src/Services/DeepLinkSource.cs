/*
 * Where a deep link came from: a URL or device search.
 */
namespace VELDAZA.Mobile.Core.Services
{
	public enum DeepLinkSource
	{
		Url,
		DeviceSearch
	}
}
