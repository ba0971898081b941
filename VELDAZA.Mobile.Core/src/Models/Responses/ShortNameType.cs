/*
 * What a short name resolves to; NotFound is zero, the default.
 */
namespace VELDAZA.Mobile.Core.Models.Responses
{
    public enum ShortNameType
    {
		NotFound,
        Fundraising,
        Charity
    }
}
