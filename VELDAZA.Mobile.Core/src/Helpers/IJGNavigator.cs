/*
 * Navigation by view model type rather than by instance.
 */
using System;

namespace VELDAZA.Mobile.Core.Helpers
{
    public interface IJGNavigator
    {
        void NavigateTo(Type viewModelType);
    }
}
