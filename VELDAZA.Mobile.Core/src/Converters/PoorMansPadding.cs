using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    //Hack to make the text align, but css should be doing this!
    public class PoorMansPadding : MvxValueConverter<int>
    {
        /// <summary>
        /// Wraps the number in one space each side, for example 5 becomes " 5 ".
        /// </summary>
        protected override object Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Format(" {0} ", value.ToString());
        }
    }
}
