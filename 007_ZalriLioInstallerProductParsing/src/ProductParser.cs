/*
 * Decides whether search input matches a product name, case-insensitively, treating '*' in the
 * input as a wildcard and ignoring a trailing space-separated version number on both sides.
 */
using System.Text.RegularExpressions;

namespace ZalriLio.Installer.ProductParsing
{
	public class ProductParser
	{
		private static string StripVersionNumberFromProductName(string productName)
		{
			var matchedValue = s_VersionNumberRegex.Match(productName).Groups["product"];
			if (!matchedValue.Success)
			{
				return productName;
			}
			return matchedValue.Captures[0].Value;
		}

		private static Regex GenerateRegexForSearchInput(string input)
		{
			string escapedInput = Regex.Escape(input);
			// Escape turns '*' into "\*", which becomes ".*"; the anchors require the whole name
			// to match, so "vis*" matches "Visual" but "vis" does not.
			var regex = new Regex("^" + escapedInput.Replace(@"\*", ".*") + "$", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
			return regex;
		}

		public static bool IsInputAMatchForProduct(string input, string productName)
		{
			var inputRegex = GenerateRegexForSearchInput(StripVersionNumberFromProductName(input));

			var productNameWithoutVersion = StripVersionNumberFromProductName(productName);
			return inputRegex.IsMatch(productNameWithoutVersion);
		}

		/// <summary>
		/// The greedy product group strips only the final version, so "Tool 2 1.5" yields "Tool 2".
		/// </summary>
		private static readonly Regex s_VersionNumberRegex =
			new Regex(
				"^" +
				"(?<product>.+)" +
				@"\s[0-9]*(?:\.[0-9]+){0,3}" +
				"$");
	}
}
