/*
 * Lets callers navigate by view model type through IJGNavigator, handing the type to the MvvmCross
 * ShowViewModel.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace VELDAZA.Mobile.Core.Helpers
{
    public class JGNavigator : MvxNavigatingObject, IJGNavigator
    {
        public void NavigateTo(Type viewModelType)
        {
            ShowViewModel(viewModelType);
        }
    }
}
