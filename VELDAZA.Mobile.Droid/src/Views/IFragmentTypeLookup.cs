/*
 * Finds the fragment type for a view model type, reporting through its bool return whether one was
 * found.
 */
using System;
using MvvmCross.Droid.Views;
using MvvmCross.Droid.Views.Attributes;

namespace VELDAZA.Mobile.Droid.Views
{
    public interface IFragmentTypeLookup
    {
        bool TryGetFragmentType(Type viewModelType, out Type fragmentType);
    }
}
