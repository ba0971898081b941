/*
 * Lets a tab's view model take string parameters when switched to.
 */
using System.Collections.Generic;

namespace VELDAZA.Mobile.Core.ViewModels.Tabs
{
	public interface ITabViewModel
	{
		void InitializeOnTabSwitch (IDictionary <string, string> parameterValues);
	}

}
