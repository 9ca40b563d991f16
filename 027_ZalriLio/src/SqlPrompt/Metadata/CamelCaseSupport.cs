using System;
using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SqlPrompt.Metadata
{
	public static class CamelCaseSupport
	{
		/// <summary>
		/// Builds the lower-cased initials of each word, e.g. "LeftJoinTable" gives "ljt" and
		/// "order_items" gives "oi"; indexList, if given, is cleared and receives each initial's
		/// position.
		/// </summary>
		public static string GetCamelCaseShortcutFor(string source, List<int> indexList = null)
		{
			if (source == null)
				throw new ArgumentNullException("source");

			if (indexList != null) indexList.Clear();

			// Seeding with a lower-case letter means an upper-case first letter still counts as a
			// boundary.
			var lastCharacter = 'a';
			var length = source.Length;
			var result = new StringBuilder(length/2);
			for (var i = 0; i < length; ++i)
			{
				var tempLastChar = lastCharacter;
				lastCharacter = source[i];

				// Non-letters never join the shortcut but still become the previous character, so
				// the next letter starts a word.
				if (!char.IsLetter(lastCharacter)) continue;

				// The first letter always starts the shortcut, whatever came before it.
				if (result.Length == 0)
				{
					result.Append(char.ToLower(lastCharacter, System.Globalization.CultureInfo.CurrentUICulture));
					if (indexList != null) indexList.Add(i);
				}
				else if (char.IsUpper(lastCharacter) &&
							// The last character was lower-case, digit or number.
							(char.IsLower(tempLastChar) ||
							 char.IsDigit(tempLastChar) ||
							 char.IsNumber(tempLastChar) ||
							 // Or it is the start of a word within an uppercase bunch of chars e.g ABcCamel
							 i < length - 1 && char.IsUpper(tempLastChar) &&
							 char.IsLower(source[i + 1])))
				{
					result.Append(char.ToLower(lastCharacter, System.Globalization.CultureInfo.CurrentUICulture));
					if (indexList != null) indexList.Add(i);
				}
				else if (!char.IsLetter(tempLastChar) && !char.IsDigit(tempLastChar) && !char.IsNumber(tempLastChar))
				{
					result.Append(char.ToLower(lastCharacter, System.Globalization.CultureInfo.CurrentUICulture));
					if (indexList != null) indexList.Add(i);
				}
			}
			return result.ToString();
		}


		/// <summary>
		/// Matches the first filter character at the start or at a word boundary, then each further
		/// character either at the very next position or at a later boundary; an empty filter
		/// matches everything.
		/// </summary>
		public static bool IsCamelCaseMatch(string candidateName, string filter, IList<int> matchedIndexes = null)
		{
			if (string.IsNullOrEmpty(filter))
				return true;

			int currentIndexMatch;
			if (!TryFindFirstMatch(candidateName, filter, out currentIndexMatch))
				return false;

			if (matchedIndexes != null)
				matchedIndexes.Add(currentIndexMatch);

			for (var i = 1; i < filter.Length; ++i)
			{
				// Each filter character must lie strictly after the previous match, so matched
				// indexes only increase.
				++currentIndexMatch;
				if (currentIndexMatch >= candidateName.Length)
					return false;

				var filterCharacter = char.ToUpperInvariant(filter[i]);
				// If filter's character matches the new character then find add the index in matchedIndexes

				// Not a simple match, so need to find the next word boundary. (A word boundary in in "left joins", is
				//  the 'j', so when typing 'lj' it will match.)
				if (char.ToUpperInvariant(candidateName[currentIndexMatch]) != filterCharacter &&
					 !TryGetNextWordBoundary(candidateName, filterCharacter, ref currentIndexMatch))
				{
					return false;
				}

				if (matchedIndexes != null)
					matchedIndexes.Add(currentIndexMatch);
			}
			return true;
		}


		/// <summary>
		/// An empty or null candidate never matches; position 0 is accepted on a case-insensitive
		/// compare.
		/// </summary>
		static bool TryFindFirstMatch(string candidateName, string filter, out int matchIndex)
		{
			if (string.IsNullOrEmpty(candidateName))
			{
				matchIndex = 0;
				return false;
			}

			var filterFirstCharacter = char.ToUpperInvariant(filter[0]);
			// If the first character is already a match, move on.
			if (char.ToUpperInvariant(candidateName[0]) == filterFirstCharacter)
			{
				matchIndex = 0;
				return true;
			}

			matchIndex = 0;
			// Find a suitable word boundary to start the match at.
			return TryGetNextWordBoundary(candidateName, filterFirstCharacter, ref matchIndex);
		}

		/// <summary>
		///     Find the first upper case letter that matches the <paramref name="upperCasedFilterCharacter" />
		///     starting from <paramref name="currentIndexMatch" />
		/// </summary>
		/// <remarks>
		///     Case is important. 'jA' will match newJAck, but not newjack. A character that follows
		///     a non-letter also matches, regardless of its case.
		/// </remarks>
		/// <returns>true if a boundary was found, otherwise false </returns>
		static bool TryGetNextWordBoundary(string candidateName, char upperCasedFilterCharacter, ref int currentIndexMatch)
		{
			// Index 0 is never a boundary here; it is checked only by TryFindFirstMatch.
			for (var j = currentIndexMatch; j < candidateName.Length; ++j)
			{
				// Find the first upper case letter
				if (j > 0 && !char.IsUpper(candidateName[j - 1]) && candidateName[j] == upperCasedFilterCharacter)
				{
					currentIndexMatch = j;
					return true;
				}

				// No upper case matches found, match the next character.
				if (j > 0 && !char.IsLetter(candidateName[j - 1]) &&
					 char.ToUpperInvariant(candidateName[j]) == upperCasedFilterCharacter)
				{
					currentIndexMatch = j;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		///		Performs a partial match of candidateName against the filter (case insensitive), in the filter can
		///		be found a substring of the candidateName, or the filter is a camel case match
		/// </summary>
		public static bool PartialMatch(string candidateName, string filter)
		{
			// Both sides are upper-cased invariantly so the substring test ignores case; a null
			// filter throws here before the camel-case check is reached.
			return candidateName.ToUpperInvariant().Contains(filter.ToUpperInvariant()) ||
				  IsCamelCaseMatch(candidateName, filter);
		}
		
		public static bool PrefixMatch(string candidateName, string filter)
		{
			return candidateName.StartsWith(filter, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
