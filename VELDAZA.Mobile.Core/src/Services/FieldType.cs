/*
 * Input field kinds; Normal aliases Default, so both equal zero.
 */
namespace VELDAZA.Mobile.Core.Services
{
	public enum FieldType
	{
		Default,
		Email,
		Normal = Default
	}
}
