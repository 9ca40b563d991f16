/*
 * Builds a lowercased initial for each word in an identifier. A word starts at the first letter,
 * at a letter after a non-alphanumeric character, at a lower-to-upper or digit-to-upper change, or
 * at the last capital of an uppercase run followed by lowercase.
 */
using System;
using System.Globalization;
using System.Text;

static class WordInitials
{
	internal static string GetInitials(string source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("source");
		}

		var result = new StringBuilder();

		for (int i = 0, limit = source.Length; i < limit; ++i)
		{
			char ch = source[i];

			if (result.Length == 0)
			{
				if (char.IsLetter(ch))
				{
					// First character is not mutated, only lowered
					result.Append(char.ToLower(ch, CultureInfo.CurrentUICulture));
				}
			}
			else if (i > 0)
			{
				char previousCharacter = source[i - 1];
				if (char.IsLetter(ch))  //current
				{
					// For example, "getHTTPResponse2Code" gives g, then h, then r (R precedes
					// lowercase e), then c (after the digit), so "ghrc".
					if (!char.IsLetter(previousCharacter) && !char.IsDigit(previousCharacter) && !char.IsNumber(previousCharacter) ||
						char.IsLower(previousCharacter) && char.IsUpper(ch) ||
						((char.IsDigit(previousCharacter) || char.IsNumber(previousCharacter)) && char.IsUpper(ch)) ||
						(i < limit - 1 && char.IsUpper(previousCharacter) && char.IsUpper(ch) && char.IsLower(source[i + 1])))
					{
						result.Append(char.ToLower(ch, CultureInfo.CurrentUICulture));
					}
				}
			}
		}
		return result.ToString();
	}
}
