/*
 * Escapes the SQL Server LIKE special characters [, % and _ by wrapping each in brackets, and
 * reverses that. It checks whether a pattern's inner special characters are all escaped, and it
 * doubles or undoubles single quotes.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	internal class SqlLikeSpecialCharacterEscaper
	{
		/// <summary>
		/// Order matters: "[" is escaped first so the brackets added for % and _ are not escaped
		/// again; "a_b%" becomes "a[_]b[%]".
		/// </summary>
		private readonly List<string> m_CharactersToEscape = new List<string> { "[", "%", "_" };

		public string Escape(string text)
		{
			foreach (var unescapedCharacter in m_CharactersToEscape)
			{
				text = text.Replace(unescapedCharacter, GetEscapedCharacter(unescapedCharacter));
			}
			return text;
		}

		public string UnEscape(string text)
		{
			foreach (var unescapedCharacter in m_CharactersToEscape)
			{
				text = text.Replace(GetEscapedCharacter(unescapedCharacter), unescapedCharacter);
			}
			return text;
		}

		public bool AreAllSpecialCharactersEscaped(string text)
		{
			int numberOfSpecialCharacters = 0;

			// ignore %'s at either end of a LIKE operator
			text = Regex.Replace(text, "^%|%$", "");

			foreach (var unescapedCharacter in m_CharactersToEscape)
			{
				if (unescapedCharacter == "[")
				{
					continue;
				}
				// Each escape such as "[%]" contains one raw "%", so a raw count above the escaped
				// count means an unescaped wildcard.
				int numberOfEscapedInstances = CountInstances(text, GetEscapedCharacter(unescapedCharacter));
				if (CountInstances(text, unescapedCharacter) > numberOfEscapedInstances)
				{
					return false;
				}
				numberOfSpecialCharacters += numberOfEscapedInstances;
			}

			// check other square brackets
			int numberEscapedSquarebrackets = CountInstances(text, GetEscapedCharacter("["));
			int numberOfCharacters = CountInstances(text, "[");
			numberOfSpecialCharacters += numberEscapedSquarebrackets;
			// Each "[" must start an escape, its own or another character's: "a[_]b" has one "[",
			// no "[[]" and one "[_]", and 1 <= 1 gives true.
			return numberOfCharacters <= numberEscapedSquarebrackets + numberOfSpecialCharacters;
		}

		public bool StartsOrEndsWithPercentage(string text)
		{
			return text.StartsWith("%") || text.EndsWith("%");
		}

		public bool IsOnlyPercentages(string text)
		{
			// An empty string counts as only percentages.
			return CountInstances(text, "%") == text.Length;
		}

		public string EscapeQuotes(string text)
		{
			return text.Replace("'", "''");
		}

		public string UnEscapeQuotes(string text)
		{
			return text.Replace("''", "'");
		}

		private static string GetEscapedCharacter(string character)
		{
			return "[" + character + "]";
		}

		private static int CountInstances(string text, string lookupText)
		{
			return new Regex(Regex.Escape(lookupText)).Matches(text).Count;
		}
	}
}
