/*
 * String helpers: Trim treats its argument as a set of characters to strip from both ends, not as
 * a substring.
 */
using System;
namespace VELDAZA.Mobile.Core.Extensions
{
	public static class DeepLinkExtensions
	{
		public static string Trim(this string value, string trim)
		{
			return value.Trim(trim.ToCharArray());
		}

		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}
	}
}
