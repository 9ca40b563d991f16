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
			int num = length + 1;
			int[] array = new int[num];
			int[] array2 = new int[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = i;
			}
			for (int j = 0; j < s.Length; j++)
			{
				array2[0] = j + 1;
				for (int k = 0; k < length; k++)
				{
					int num2 = ((s[j] != t[k]) ? 1 : 0);
					// Minimum of insertion, deletion and substitution (cost 0 when the characters
					// match).
					array2[k + 1] = Math.Min(Math.Min(array2[k] + 1, array[k + 1] + 1), array[k] + num2);
					// Copies the finished cell into the previous row for the next j; array[k+1] is
					// still read above before it is overwritten.
					array[k] = array2[k];
				}
				// The last cell is never reached by the inner copy, so it is copied here.
				array[length] = array2[length];
			}
			return array2[length];
		}
	}	
}
