using System;


namespace Format.Engine.Formatting.AutoDetection
{
	public class LevenshteinStringDistance
	{
		/// <summary>
		/// Two-row Levenshtein: only the previous and current rows are kept, so memory is
		/// O(t.Length). Example: "kitten" to "sitting" gives 3. Null input throws unless both are
		/// null.
		/// </summary>
		public static int CalculateDistance(string s, string t)
		{
			if (s == t)
			{
				return 0;
			}
			if (s.Length == 0)
			{
				return t.Length;
			}
			if (t.Length == 0)
			{
				return s.Length;
			}
			int length = t.Length;
			int rowLength = length + 1;
			int[] previousRow = new int[rowLength];
			int[] currentRow = new int[rowLength];
			for (int i = 0; i < rowLength; i++)
			{
				previousRow[i] = i;
			}
			for (int j = 0; j < s.Length; j++)
			{
				currentRow[0] = j + 1;
				for (int k = 0; k < length; k++)
				{
					int substitutionCost = ((s[j] != t[k]) ? 1 : 0);
					// Minimum of insertion, deletion and substitution (cost 0 when the characters
					// match).
					currentRow[k + 1] = Math.Min(Math.Min(currentRow[k] + 1, previousRow[k + 1] + 1), previousRow[k] + substitutionCost);
					// Copies the finished cell into the previous row for the next j; previousRow[k+1] is
					// still read above before it is overwritten.
					previousRow[k] = currentRow[k];
				}
				// The last cell is never reached by the inner copy, so it is copied here.
				previousRow[length] = currentRow[length];
			}
			return currentRow[length];
		}
	}	
}
