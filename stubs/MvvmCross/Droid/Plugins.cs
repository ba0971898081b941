// Replacement of MvvmCross's Android part (stand-in, see README): the Json plugin SearchView.cs
// imports and the Visibility plugin's converters, "Visibility" and "InvertedVisibility", that
// layouts use by name. The File and Visibility plugin loaders are in the core part
// (stubs/MvvmCross/Platform/Core.cs); the app resolves nothing from File or Json.
using System;
using System.Collections;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Json
{
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
        }
    }
}

namespace MvvmCross.Plugins.Visibility
{
    /// <summary>Visible for true, a non-empty text or collection, a non-zero number or any other object; else Gone.</summary>
    public class MvxVisibilityValueConverter : IMvxValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsVisible(value) ? ViewStates.Visible : ViewStates.Gone;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected static bool IsVisible(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool flag: return flag;
                case string text: return text.Length > 0;
                case ICollection collection: return collection.Count > 0;
                case IConvertible number when number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal:
                    return System.Convert.ToDouble(number, CultureInfo.InvariantCulture) != 0;
                default: return true;
            }
        }
    }

    public class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsVisible(value) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
