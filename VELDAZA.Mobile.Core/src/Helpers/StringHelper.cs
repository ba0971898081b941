/*
 * Turns HTML fragments into plain text, parses and rewrites URL query strings, and takes file
 * names from URLs. ConvertFromHTML first strips unwanted blocks with regexes, then loads an
 * HtmlAgilityPack document and blanks its comment nodes. It then walks the tree depth-first,
 * appending leaf text and adding line breaks after br and p elements. UpdateUrlQuerystring builds
 * on ParseQueryString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace VELDAZA.Mobile.Core.Helpers
{
	public static class StringHelper
	{
		public static string ConvertFromHTML(this string htmlString)
		{
			// Null, empty or whitespace input is returned unchanged.
			if (string.IsNullOrWhiteSpace(htmlString)) 
			{
				return htmlString;
			}

			//get rid of xml tags - as HtmlAgilityPack will display xml innerText
			htmlString = Regex.Replace(htmlString, @"<xml(.+?)>.+?</xml>", "", RegexOptions.Multiline);
            htmlString = Regex.Replace(htmlString, @"<!--(.+?)>.+?-->", "", RegexOptions.Multiline);
			// The verbatim string matches a literal backslash followed by n, not newline
			// characters.
			htmlString = htmlString.Replace(@"\n", "");

			//get rid of EndFragment tag
			htmlString = htmlString.Replace(@"<!--EndFragment-->", "");

			var doc = new HtmlDocument();
			doc.LoadHtml(htmlString);

			//Strip any HTML comments
			RemoveComments(doc.DocumentNode);

			var output = new StringBuilder();

			output = ProcessNode(doc.DocumentNode, output);

			// Removes leading spaces and newlines, plus the trailing newlines that AddLineBreaks
			// leaves after the last paragraph.
			return output.ToString().TrimStart(new[] {' ', '\n'}).TrimEnd(new[] {'\n'});
		}

		/// <summary>
		/// Decodes entities in two passes and collapses "##" to "#". A decoding exception is
		/// swallowed, leaving the text at whatever stage it had reached.
		/// </summary>
		private static StringBuilder ProcessNodeText(HtmlNode node, StringBuilder output)
		{
			string text = node.InnerText;
			try
			{
				text = HtmlEntity.DeEntitize(text);
				text = WebUtility.HtmlDecode(text.Replace("##", "#"));
			}
			catch
			{
			}
			if (!string.IsNullOrEmpty(text))
			{
			    output.Append(text);
			}
			return output;
		}

		/// <summary>
		/// Only nodes without children contribute text; breaks are appended after each child.
		/// "&lt;p&gt;a&lt;/p&gt;&lt;p&gt;b&lt;/p&gt;" therefore builds "a", two line breaks, "b",
		/// then two more line breaks before the final trim.
		/// </summary>
		private static StringBuilder ProcessNode(HtmlNode node, StringBuilder output)
		{
			if (node.HasChildNodes)
			{
				foreach (HtmlNode childNode in node.ChildNodes)
				{
					output = ProcessNode(childNode, output);
					output = AddLineBreaks(childNode, output);
				}
			}
			else ProcessNodeText(node, output);

			return output;
		}

		/// <summary>
		/// A br element adds one line break, a p element adds two, and any other node adds nothing.
		/// </summary>
		private static StringBuilder AddLineBreaks(HtmlNode node, StringBuilder output)
		{
			if (node.Name == "br")
			{
				output.AppendLine();
			}
			else if (node.Name == "p")
			{
				output.AppendLine();
				output.AppendLine();
			}
			return output;
		}


		/// <summary>
		/// Drops everything up to the first '?', then splits on '&amp;' and '='. A part without
		/// exactly one '=' keeps only its key with an empty value, so "a=1&amp;b&amp;c=2=3" gives
		/// (a,1), (b,""), (c,""). Values are not URL-decoded, duplicate keys are all kept, and a
		/// lone "?" yields one pair with an empty key and value.
		/// </summary>
		public static List<KeyValuePair<string, string>> ParseQueryString(this string query)
		{
			var result = new List<KeyValuePair<string, string>>();
			if (string.IsNullOrEmpty(query))
				return result;

			if (query.Contains("?"))
			{
				query = query.Substring(query.IndexOf('?') + 1);
			}

			foreach (var pair in Regex.Split(query, "&"))
			{
				var vals = Regex.Split(pair, "=");
				if (vals.Length == 2)
				{
					result.Add(new KeyValuePair<string, string>(vals[0], vals[1]));
				}
				else
				{
					result.Add(new KeyValuePair<string, string>(vals[0], string.Empty));
				}
			}
			return result;
		}

        /// <summary>
        /// Takes the text after the last path separator and cuts it at the first '?', dropping any
        /// query.
        /// </summary>
        public static string GetFilenameFromUrlString(this string url)
        {
            var filename = Path.GetFileName(url);
            if (filename.Contains("?"))
            {
                filename = filename.Split(new[]{'?'})[0];
            }
            return filename;
        }

		/// <summary>
		/// Comment nodes are emptied in place rather than detached, so no ChildNodes collection
		/// changes while it is being enumerated.
		/// </summary>
		private static void RemoveComments(HtmlNode node)
		{
			if (node.NodeType == HtmlNodeType.Comment)
			{
				node.InnerHtml = string.Empty; // note that doing innerHtml "removes" the child nodes as well.
			}
			else
			{
				// No need to get into the recursive loop if there are no child nodes.
				if (!node.HasChildNodes) return;

				foreach (var childNode in node.ChildNodes)
				{
					RemoveComments(childNode);
				}
			}
		}

        /// <summary>
        /// UriBuilder.Query carries a leading '?', which ParseQueryString strips. Every existing
        /// pair with the key is removed and the new pair is appended at the end, so "a=1&amp;b=2"
        /// with a set to 3 becomes "b=2&amp;a=3". Keys and values are written without encoding.
        /// </summary>
        public static string UpdateUrlQuerystring(this string url, string key, string value)
        {
            var uriBuilder = new UriBuilder(url);

            List<KeyValuePair<string, string>> pairs = uriBuilder.Query.ParseQueryString();

            pairs.RemoveAll(a => a.Key == key);
            pairs.Add(new KeyValuePair<string, string>(key, value));

            var queryString = string.Empty;
            foreach (var pair in pairs)
            {
                queryString += string.Format("{0}={1}&", pair.Key, pair.Value);
            }
            uriBuilder.Query = queryString.TrimEnd('&');

            return uriBuilder.ToString();
        }
	}
}
