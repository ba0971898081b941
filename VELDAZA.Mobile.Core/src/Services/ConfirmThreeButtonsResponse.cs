/*
 * Answer from a three-button confirm dialog; Positive is zero.
 */
namespace VELDAZA.Mobile.Core.Services
{
	public enum ConfirmThreeButtonsResponse
	{
		Positive,
		Negative,
		Neutral
	}
}
