/*
 * Finds which characters of two strings have no equal partner in the other string, and wraps every
 * character as a HighlightedCharacter flagged to match. GenerateDifferences treats null as empty.
 * GetRowDifferences then sizes the highlight arrays, ApplyDifferenceHighlighting aligns the
 * strings with a Needleman-Wunsch global alignment and flags the gapped positions, and finally
 * LeftValues and RightValues are built from those flags. Characters are compared one at a time
 * through the current culture's string comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	public class RowDifferenceGenerator
	{
		public HighlightedCharacter[] LeftValues;

		private bool[] m_LeftValueHighlights;

		private bool[] m_RightValueHighlights;

		public HighlightedCharacter[] RightValues;

		public static RowDifferenceGenerator GenerateDifferences(string leftValue, string rightValue)
		{
			RowDifferenceGenerator rowDifferenceGenerator = new RowDifferenceGenerator();
			rowDifferenceGenerator.GetRowDifferences(leftValue ?? string.Empty, rightValue ?? string.Empty);
			return rowDifferenceGenerator;
		}

		private static IEnumerable<int> GetCharacterDifferences(string leftSql, bool[] wordAlignment)
		{
			int index = 0;
			while (index < leftSql.Length)
			{
				// Returns the indices whose flag is set. The length check guards against an array
				// shorter than the string.
				if (wordAlignment.Length > index && wordAlignment[index])
				{
					yield return index;
				}
				index++;
			}
		}

		/// <summary>
		/// Scores a pair by 1-based position: +1 when the characters are equal, -5 otherwise. A
		/// mismatch costs more than a gap on each side (-2), so unequal characters end up as gaps
		/// and are highlighted.
		/// </summary>
		private static int GetSimilarity(int i, int j, Func<int, int, bool> areEqual)
		{
			if (!areEqual(i, j))
			{
				return -5;
			}
			return 1;
		}

		private static bool StringEqual(IEqualityComparer<string> stringComparer, char x, char y)
		{
			return stringComparer.Equals(x.ToString(), y.ToString());
		}

		private static bool[][] NeedlemanWunsch(int leftLength, int rightLength, Func<int, int, int> getSimilarity)
		{
			int[,] scores = new int[leftLength + 1, rightLength + 1];
			bool[][] gaps = new bool[2][];
			gaps[0] = new bool[leftLength];
			gaps[1] = new bool[rightLength];
			for (int i = 0; i < leftLength + 1; i++)
			{
				// The first row and column hold the cost of aligning a prefix against nothing, at
				// -1 per character.
				scores[i, 0] = i * -1;
			}
			for (int j = 1; j < rightLength + 1; j++)
			{
				scores[0, j] = j * -1;
			}
			for (int k = 1; k < leftLength + 1; k++)
			{
				for (int l = 1; l < rightLength + 1; l++)
				{
					int similarity = getSimilarity(k, l);
					int match = scores[k - 1, l - 1] + similarity;
					int deletion = scores[k - 1, l] - 1;
					int insertion = scores[k, l - 1] - 1;
					scores[k, l] = Math.Max(match, Math.Max(deletion, insertion));
				}
			}
			int leftIndex = leftLength;
			int rightIndex = rightLength;
			// The traceback starts at the bottom-right corner and prefers the diagonal, then a gap
			// in the right string, then a gap in the left. A true entry marks a character with no
			// aligned equal. Example: aligning "abc" with "abd" scores 0 when c and d are both
			// gaps, against -3 for a substitution, so c and d are both flagged.
			while (leftIndex > 0 && rightIndex > 0)
			{
				int similarity = getSimilarity(leftIndex, rightIndex);
				if (scores[leftIndex, rightIndex] == scores[leftIndex - 1, rightIndex - 1] + similarity)
				{
					leftIndex--;
					rightIndex--;
				}
				else if (scores[leftIndex, rightIndex] == scores[leftIndex, rightIndex - 1] - 1)
				{
					gaps[1][rightIndex - 1] = true;
					rightIndex--;
				}
				else if (scores[leftIndex, rightIndex] == scores[leftIndex - 1, rightIndex] - 1)
				{
					gaps[0][leftIndex - 1] = true;
					leftIndex--;
				}
			}
			// After the loop one index is zero, and every character still left on the other side
			// is unmatched.
			if (rightIndex > 0)
			{
				while (rightIndex > 0)
				{
					gaps[1][rightIndex - 1] = true;
					rightIndex--;
				}
			}
			else if (leftIndex > 0)
			{
				while (leftIndex > 0)
				{
					gaps[0][leftIndex - 1] = true;
					leftIndex--;
				}
			}
			return gaps;
		}

		private void GetRowDifferences(string leftValue, string rightValue)
		{
			m_LeftValueHighlights = new bool[leftValue.Length];
			m_RightValueHighlights = new bool[rightValue.Length];
			ApplyDifferenceHighlighting(StringComparer.CurrentCulture, leftValue, rightValue);
			LeftValues = new HighlightedCharacter[leftValue.Length];
			for (int i = 0; i < leftValue.Length; i++)
			{
				LeftValues[i] = HighlightedCharacter.Create(leftValue[i].ToString(), m_LeftValueHighlights[i]);
			}
			RightValues = new HighlightedCharacter[rightValue.Length];
			for (int j = 0; j < rightValue.Length; j++)
			{
				RightValues[j] = HighlightedCharacter.Create(rightValue[j].ToString(), m_RightValueHighlights[j]);
			}
		}

		private void ApplyDifferenceHighlighting(IEqualityComparer<string> stringComparer, string leftSql, string rightSql)
		{
			Func<int, int, bool> areEqual = (int i, int j) => StringEqual(stringComparer, leftSql[i - 1], rightSql[j - 1]);
			bool[][] alignment = NeedlemanWunsch(leftSql.Length, rightSql.Length, (int i, int j) => GetSimilarity(i, j, areEqual));
			bool[] leftAlignment = alignment[0];
			bool[] rightAlignment = alignment[1];
			List<int> leftDifferences = GetCharacterDifferences(leftSql, leftAlignment).ToList();
			List<int> rightDifferences = GetCharacterDifferences(rightSql, rightAlignment).ToList();
			foreach (int index in leftDifferences)
			{
				m_LeftValueHighlights[index] = true;
			}
			foreach (int index in rightDifferences)
			{
				m_RightValueHighlights[index] = true;
			}
		}
	}
}
