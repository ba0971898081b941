/*
 * Shared validation patterns, each built once as a static field.
 */
using System.Text.RegularExpressions;

namespace VELDAZA.Mobile.Core
{
    public static class Regexes
    {
        public static Regex UKPostCode = new Regex("^(GIR 0AA|[A-PR-UWYZ]([0-9]{1,2}|([A-HK-Y][0-9]|[A-HK-Y][0-9]([0-9]|[ABEHMNPRV-Y]))|[0-9][A-HJKPS-UW]) {0,1}[0-9][ABD-HJLNP-UW-Z]{2})$");

		public static Regex Story = new Regex(@"^[0-9a-zA-Z\p{P}\s]+|(\r?\n)$");

		/// <summary>
		/// PageTitle accepts only ASCII letters, digits, spaces, commas, apostrophes and hyphens,
		/// so accented letters or a full stop make a title fail.
		/// </summary>
		public static Regex PageTitle = new Regex(@"^[a-zA-Z0-9 ,'-]+$");

		public static Regex PageSummary = new Regex(@"^[0-9a-zA-Z\s\p{P}]+$");

		/// <summary>
		/// The Email pattern ends in \z rather than $, so an address followed by a trailing newline
		/// does not match.
		/// </summary>
		public static Regex Email = new Regex(@"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,20})|(([0-9]{1,3}\.){3}[0-9]{1,3}))\z");
	}
}
