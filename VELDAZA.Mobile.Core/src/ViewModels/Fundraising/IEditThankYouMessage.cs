/*
 * Thank-you message editor: Init takes the page short name and text; it has cancel and save
 * commands.
 */
using System.Windows.Input;

namespace VELDAZA.Mobile.Core.ViewModels.Fundraising
{
	public interface IEditThankYouMessage
	{
		string ThankYouMessage { get; set; }
		ICommand Cancel { get; }
		ICommand SaveMessage { get; }
		void Init(string pageShortName, string thankYouMessage);
	}
}
