/*
 * Pairs a success flag with a text value for an input result.
 */
namespace VELDAZA.Mobile.Core.Services
{
	public class InputResponse
	{
		public bool Ok { get; set; }
		public string Text { get; set; }
	}
}
