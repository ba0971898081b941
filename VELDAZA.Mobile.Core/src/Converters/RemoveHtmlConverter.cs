/*
 * Strips markup from a bound HTML string with HtmlAgilityPack, keeping only its text content, and
 * can truncate that text to a character limit passed as the binding parameter.
 */
using System;
using System.Globalization;
using HtmlAgilityPack;
using MvvmCross.Platform.Converters;

namespace VELDAZA.Mobile.Core.Converters
{
    public class RemoveHtmlConverter : MvxValueConverter<string>
    {
        protected override object Convert(string html, Type targetType, object parameter, CultureInfo culture)
        {
            var result = html;
            // Null or empty input is returned unchanged, without parsing.
            if (string.IsNullOrEmpty(result))
            {
                return result;
            }
            var textDocument = new HtmlDocument();
            textDocument.LoadHtml(result);
            var content = textDocument.DocumentNode.InnerText;
            // The parameter must be a boxed int; null or zero means no limit. For example, a limit
            // of 10 on 25 characters of text returns the first 10 characters plus "....".
            var maxLength = parameter != null ? (int)parameter : 0;
            if (maxLength > 0 && content.Length > maxLength)
            {
                return content.Substring(0, maxLength) + "....";
            }
            return content; 
        }
    }
}
