/*
 * Nine accepted ISO 4217 currency codes; GBP is the zero value.
 */
namespace VELDAZA.Mobile.Core.Models
{
	public enum AcceptedIsoCurrencyCode 
	{
		GBP,
		USD,
		EUR,
		HKD,
		SGD,
		CAD,
		AED,
		AUD,
		ZAR
	}
}
