/*
 * Accepts a string that parses as a decimal and has at most two characters after its point.
 */
using System;

namespace VELDAZA.Mobile.Core.Helpers
{
	public static class CurrencyHelper
	{
		public static bool IsValidCurrencyAmount(this string amount)
		{
			decimal value;
			var isValid = Decimal.TryParse(amount, out value);
			if (isValid)
			{
				if (amount.Contains("."))
				{
					// Length minus the index of the point counts the point plus the digits after
					// it: "12.34" gives 5 - 2 = 3, which passes, while "12.345" gives 4, which
					// fails.
					isValid = amount.Length - amount.IndexOf(".", StringComparison.Ordinal) <= 3;
				}
			}
			return isValid;
		}
	}
}
