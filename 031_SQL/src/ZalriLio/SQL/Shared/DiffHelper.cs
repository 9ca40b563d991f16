using System;
using System.Collections;
using System.ComponentModel;
using System.Text;

namespace ZalriLio.SQL.Shared
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DiffHelper
	{
		//Hashcode of a list2 line.  Allows more efficient searching for common LCSs
		private class LineHash
		{
			public int LineNumber;
			public int HashCode;

			public LineHash(int lineNumber, int hashCode)
			{
				LineNumber = lineNumber;
				HashCode = hashCode;
			}
		}

		//A list2 line in hashcode order, flagged when it is the last line with its hashcode
		private class LineGroup
		{
			public int LineNumber;
			public bool IsLastInGroup;

			public LineGroup(int lineNumber, bool last)
			{
				LineNumber = lineNumber;
				IsLastInGroup = last;
			}
		}

		//A chain of identified Lists of Common Subsequences (LCS)
		private class MatchLink
		{
			public int LeftIndex;
			public int RightIndex;
			public MatchLink Previous;

			public MatchLink(int leftIndex, int rightIndex, MatchLink candidate)
			{
				LeftIndex = leftIndex;
				RightIndex = rightIndex;
				Previous = candidate;
			}
		}

		#region ComparisonStrings and subclasses
		[EditorBrowsable(EditorBrowsableState.Never)]
		public class ComparisonString
		{
			string leftString;
			string rightString;
			bool _Different;

			public ComparisonString() { }
			public ComparisonString(string leftString, string rightString)
			{
				this.leftString = leftString;
				this.rightString = rightString;
				_Different = (this.leftString != this.rightString);
			}

			public ComparisonString(string leftString, string rightString, bool ignoreWhiteSpace, bool caseSensitive)
			{
				this.leftString = leftString;
				this.rightString = rightString;
				_Different = ((leftString == null || rightString == null ||
					NormalizeLine(this.leftString, ignoreWhiteSpace, caseSensitive) !=
					NormalizeLine(this.rightString, ignoreWhiteSpace, caseSensitive)));
			}

			public string LeftString { get { return leftString; } }
			public string RightString { get { return rightString; } }
			public virtual bool Different
			{
				get { return _Different; }
				set { _Different = value; }
			}
			public bool LeftStringPresent { get { return leftString != null; } }
			public bool RightStringPresent { get { return rightString != null; } }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public class ComparisonStrings : System.Collections.CollectionBase
		{
			public void Append(ComparisonStrings comparisonStrings)
			{
				foreach (ComparisonString compStr in comparisonStrings)
					this.Add(compStr);
			}

			public ComparisonString this[int index]
			{
				get { return ((ComparisonString)List[index]); }
			}

			public void Add(ComparisonString value)
			{
				List.Add(value);
			}
		}
		#endregion

		#region Compare Strings method
		private static string _WhitespaceCharacters = "!£$%^&*()_+-=':;@~#/?.>,<{}[]";
		static string UnifyWhiteSpace(string unifyString)
		{
			StringBuilder outString = new StringBuilder(unifyString.Length);

			for (int i = 0; i < unifyString.Length; i++)
			{
				char ch = unifyString[i];
				//test for whitespace
				if (((unifyString[i] == ' ') || (ch == '\r') || (ch == '\n') || (ch == '\t')))
				{
					int lastWhitespaceIndex = i - 1;
					//Find the first non-whitespace character
					for (; i < unifyString.Length && (unifyString[i] == ' ' || unifyString[i] == '\r' || unifyString[i] == '\n' || unifyString[i] == '\t'); i++)
						;

					//Don't add a whitespace character at the start of the line
					if (outString.Length != 0 && i < unifyString.Length)
					{
						//Not right before a punctuation character
						if (_WhitespaceCharacters.IndexOf(unifyString[i]) < 0)
						{
							//Not right after a punctuation character
							if (lastWhitespaceIndex == -1 || (_WhitespaceCharacters.IndexOf(unifyString[lastWhitespaceIndex]) < 0))
							{
								outString.Append(' ');
							}
						}
					}

					//Take the last sequence character.
					if (i < unifyString.Length)
						ch = unifyString[i];
				}

				if (i < unifyString.Length)
				{
					outString.Append(ch);
				}

			}
			return outString.ToString();
		}
		
		/// <summary>
		/// Compares two strings line by line, returning a list of line pairs indicating differences
		/// </summary>
		/// <param name="string1">First string to compare</param>
		/// <param name="string2">Second string to compare</param>
		/// <param name="ignoreWhiteSpace">Unify whitespaces before comparing</param>
		/// <param name="caseSensitive">Compare case sensitively</param>
		/// <returns>List of left/right line pairs</returns>
		public static ComparisonStrings CompareStrings(string string1, string string2, bool ignoreWhiteSpace, bool caseSensitive)
		{
			return CompareStrings(string1, string2, ignoreWhiteSpace, caseSensitive, false);
		}

		public static ComparisonStrings CompareStrings(string string1, string string2, bool ignoreWhiteSpace, bool caseSensitive, bool preserveNewLineCharacters)
		{
			string[] list1 = null;
			if (string1 != null)
				list1 = BreakOnCRLF(string1, preserveNewLineCharacters);
			else
				list1 = new String[0];


			string[] list2 = null;
			if (string2 != null)
				list2 = BreakOnCRLF(string2, preserveNewLineCharacters);
			else
				list2 = new String[0];

			ArrayList list1WhiteSpaceLines = new ArrayList();
			ArrayList list2WhiteSpaceLines = new ArrayList();
			int list1Line;
			for (list1Line = 0; list1Line < list1.Length; list1Line++)
			{
				if (!ignoreWhiteSpace || list1[list1Line].Trim().Length != 0)
				{
					list1WhiteSpaceLines.Add(list1Line);
				}
			}

			int list2Line;
			for (list2Line = 0; list2Line < list2.Length; list2Line++)
			{
				if (!ignoreWhiteSpace || list2[list2Line].Trim().Length != 0)
				{
					list2WhiteSpaceLines.Add(list2Line);
				}
			}

			int[] list1MappingLine = (int[])list1WhiteSpaceLines.ToArray(typeof(System.Int32));
			int[] list2MappingLine = (int[])list2WhiteSpaceLines.ToArray(typeof(System.Int32));

			int list1Count = list1MappingLine.Length;
			int list2Count = list2MappingLine.Length;

			ComparisonStrings comparisonStrings = new ComparisonStrings();

			//Hash each list2 line, then sort by hashcode so matching lines can be found by binary search
			LineHash[] list2Hashes = new LineHash[list2Count + 1];
			for (list2Line = 1; list2Line <= list2Count; list2Line++)
			{
				list2Hashes[list2Line] = new LineHash(list2Line, NormalizeLine(list2[list2MappingLine[list2Line - 1]], ignoreWhiteSpace, caseSensitive).GetHashCode());
			}

			Array.Sort(list2Hashes, 1, list2Hashes.Length - 1, new LineHashComparer());

			//Now create a subList of list2 information for faster match searching
			LineGroup[] list2Sub = new LineGroup[list2Count + 1];
			for (list2Line = 1; list2Line <= list2Count; list2Line++)
				list2Sub[list2Line] = new LineGroup(list2Hashes[list2Line].LineNumber, (list2Line == list2Count || (list2Hashes[list2Line + 1].HashCode != list2Hashes[list2Line].HashCode)));

			//0 indicates no match found...start at 0 for 'marker'
			list2Sub[0] = new LineGroup(0, true);

			//Position of the first list2 line with the same hashcode, for each list1 line
			int[] matches = new int[list1Count + 1];

			for (list1Line = 1; list1Line <= list1Count; list1Line++)
			{
				//Generate a hashcode based on string1's current normalized line
				int stringHashCode = NormalizeLine(list1[list1MappingLine[list1Line - 1]], ignoreWhiteSpace, caseSensitive).GetHashCode();

				//Find a position of a matching hash code
				int subListPosition = Array.BinarySearch(list2Hashes, 1, list2Hashes.Length - 1, stringHashCode, new HashKeyComparer());

				//Default it to 0 to indicate no match
				matches[list1Line] = 0;

				if (subListPosition > 0)
				{
					//Is this already the first position with this hashcode?
					if (list2Sub[subListPosition - 1].IsLastInGroup)
					{
						//Set the match
						matches[list1Line] = subListPosition;
					}
					else
					{
						int i = subListPosition;

						//Get the first position with a matching hash.
						for (; i > 0 && list2Hashes[i].HashCode == stringHashCode; i--) { }
						i++;

						//Search from the first to the last matching hash code.
						for (; i <= list2Hashes.Length && list2Hashes[i].HashCode == stringHashCode; i++)
						{
							if (list2Sub[i - 1].IsLastInGroup)
							{
								matches[list1Line] = i;
								break;
							}
						}
					}

				}
			}

			//bufferPoints is a cache of the candidate LCS matches we've found so far in our merge algorithm
			MatchLink[] bufferPoints = new MatchLink[Math.Min(list1Count, list2Count) + 2];
			bufferPoints[0] = new MatchLink(0, 0, null);
			bufferPoints[1] = new MatchLink(list1Count + 1, list2Count + 1, null);
			int bufferUsed = 0;

			for (list1Line = 1; list1Line <= list1Count; list1Line++)
			{
				if (matches[list1Line] != 0)
					ProcessLCS(bufferPoints, ref bufferUsed, list1Line, list2Sub, matches[list1Line]);
			}

			//Now create a lookup for the list1 line number to the list2 line number for the new LCS
			int[] lcs = new int[list1Count + 1];
			for (MatchLink lcsCurrent = bufferPoints[bufferUsed]; lcsCurrent != null; lcsCurrent = lcsCurrent.Previous)
				lcs[lcsCurrent.LeftIndex] = lcsCurrent.RightIndex;

			//Ensure that if 2 lines are still different, but share a hashcode, they appear on separate lines
			for (list1Line = 1; list1Line <= list1Count; list1Line++)
			{
				//If they are in the LCS
				if (lcs[list1Line] != 0)
				{
					//But are different
					if (NormalizeLine(list1[list1MappingLine[list1Line - 1]], ignoreWhiteSpace, caseSensitive) != NormalizeLine(list2[list2MappingLine[lcs[list1Line] - 1]], ignoreWhiteSpace, caseSensitive))
						lcs[list1Line] = 0;
				}
			}

			int currentStart1Line = 1;
			int currentStart2Line = 1;

			ArrayList differenceStart1Lines = new ArrayList();
			ArrayList differenceStart2Lines = new ArrayList();

			//Generate a list of blocks of difference, each containing the LCS
			for (list1Line = 1; list1Line <= list1Count; list1Line++)
			{
				if (lcs[list1Line] != 0)
				{
					StoreDifferenceList(currentStart1Line, list1Line - 1, currentStart2Line, lcs[list1Line] - 1, differenceStart1Lines, differenceStart2Lines);
					//'Store' the match mapping, start the new block
					differenceStart1Lines.Add(list1Line - 1);
					differenceStart2Lines.Add(lcs[list1Line] - 1);
					//Start the next block of differences from after the lcs block
					currentStart1Line = list1Line + 1;
					currentStart2Line = lcs[list1Line] + 1;
				}
			}

			StoreDifferenceList(currentStart1Line, list1Count, currentStart2Line, list2Count, differenceStart1Lines, differenceStart2Lines);

			//Now comparisonStrings.Add all lines
			for (int differenceStartIndex = 0; differenceStartIndex < differenceStart1Lines.Count; differenceStartIndex++)
			{
				int start1Line = (int)differenceStart1Lines[differenceStartIndex];
				int start2Line = (int)differenceStart2Lines[differenceStartIndex];

				int blankLines1 = 0;
				int blankLines2 = 0;

				if (start1Line > 0)
					blankLines1 = list1MappingLine[start1Line] - list1MappingLine[start1Line - 1] - 1;
				else if (start1Line == 0)
					blankLines1 = list1MappingLine[0];
				if (start2Line > 0)
					blankLines2 = list2MappingLine[start2Line] - list2MappingLine[start2Line - 1] - 1;
				else if (start2Line == 0)
					blankLines2 = list2MappingLine[0];

				for (int i = 0; i < blankLines1 || i < blankLines2; i++)
				{
					//If strings is empty, means total addition, handle nulls explicity
					if (list2MappingLine.Length == 0)
						comparisonStrings.Add(new ComparisonString("", null));
					else if (list1MappingLine.Length == 0)
						comparisonStrings.Add(new ComparisonString(null, ""));
					else
					comparisonStrings.Add(new ComparisonString("", ""));
				}
				if (start1Line >= 0 && start2Line >= 0)
					comparisonStrings.Add(new ComparisonString(list1[list1MappingLine[start1Line]], list2[list2MappingLine[start2Line]], ignoreWhiteSpace, caseSensitive));
				if (start1Line < 0)
				{
					//Right string added
					comparisonStrings.Add(new ComparisonString(null, list2[list2MappingLine[start2Line]]));
				}
				if (start2Line < 0)
				{
					//Left String Deleted
					comparisonStrings.Add(new ComparisonString(list1[list1MappingLine[start1Line]], null));
				}
			}
			int leftDifferences = 0;
			int rightDifferences = 0;

			if (list1MappingLine.Length != 0)
				leftDifferences = list1.Length - list1MappingLine[list1Count - 1] - 1;
			if (list2MappingLine.Length != 0)
				rightDifferences = list2.Length - list2MappingLine[list2Count - 1] - 1;

			for (int i = 0; i < leftDifferences || i < rightDifferences; i++)
			{
				//If strings is empty, means total addition, handle nulls explicity
				if (list2MappingLine.Length == 0)
					comparisonStrings.Add(new ComparisonString("", null));
				else if (list1MappingLine.Length == 0)
					comparisonStrings.Add(new ComparisonString(null, ""));
				else
					comparisonStrings.Add(new ComparisonString("", ""));
			}

			return comparisonStrings;
		}
		#endregion;
		#region BreakOnCRLF method

		/// <summary>
		/// Breaks up a string into lines, without preserving the new line characters
		/// </summary>
		/// <param name="text">Text to break up</param>
		public static string[] BreakOnCRLF(string text)
		{
			return BreakOnCRLF(text, false);
		}

		/// <summary>
		/// Breaks up a string into a string of strings, where each sub string is one line
		/// </summary>
		/// <param name="text">Text to break up</param>
		/// <returns>Array of sub-string lines</returns>
		public static string[] BreakOnCRLF(string text, bool preserveNewLineCharacters)
		{
			ArrayList stringList = new ArrayList();
			int lastCRLFEnd = 0;

			int preserve = 0;
			if (preserveNewLineCharacters)
				preserve = 1;

			for (int pos = 0; pos < text.Length; pos++)
			{
				if (text[pos] == '\r')
				{
					int subStrLen = pos - lastCRLFEnd;

					if (pos + 1 < text.Length && text[pos + 1] == '\n')
					{
						pos++;
						if (preserveNewLineCharacters) subStrLen++;
					}

					stringList.Add(text.Substring(lastCRLFEnd, subStrLen + preserve));
					lastCRLFEnd = pos + 1;
				}
				else if (text[pos] == '\n')
				{
					stringList.Add(text.Substring(lastCRLFEnd, pos - lastCRLFEnd + preserve));
					lastCRLFEnd = pos + 1;
				}
				else if (pos == text.Length - 1)
				{
					stringList.Add(text.Substring(lastCRLFEnd, text.Length - lastCRLFEnd));
				}
			}
			return (string[])stringList.ToArray(typeof(System.String));
		}

		#endregion;

		#region StoreDifferenceList()
		static void StoreDifferenceList(int start1Line, int end1Line, int start2Line, int end2Line, ArrayList differenceStart1Lines, ArrayList differenceStart2Lines)
		{
			for (; start1Line <= end1Line || start2Line <= end2Line; start1Line++, start2Line++)
			{
				//Just run things side by side
				if (start1Line <= end1Line && start2Line <= end2Line)
				{
					differenceStart1Lines.Add(start1Line - 1);
					differenceStart2Lines.Add(start2Line - 1);
				}
				else if (start2Line > end2Line)
				{
					//Some Left Differences remaining
					differenceStart1Lines.Add(start1Line - 1);
					differenceStart2Lines.Add(-1);
				}
				else
				{
					//Some Right Differences remaining
					differenceStart1Lines.Add(-1);
					differenceStart2Lines.Add(start2Line - 1);
				}
			}
		}
		#endregion

		#region ProcessLCS()
		static void ProcessLCS(MatchLink[] bufferPoints, ref int bufferUsed, int list1Line, LineGroup[] list2Sub, int match)
		{
			int bufferLeft = 0;
			MatchLink bufferCandidate = bufferPoints[0];

			//Go through every list2 line sharing the hashcode
			while (true)
			{
				int matchLine = list2Sub[match].LineNumber;

				//Where is the new match going to be boxed..
				int bufferIndex = Array.BinarySearch(bufferPoints, bufferLeft, bufferUsed - bufferLeft + 1, matchLine, new MatchKeyComparer());
				if (bufferIndex >= 0)
					bufferIndex--;
				else
					bufferIndex = ~bufferIndex - 1;

				if (bufferIndex >= bufferLeft & bufferIndex <= bufferUsed && bufferPoints[bufferIndex].RightIndex < matchLine && bufferPoints[bufferIndex + 1].RightIndex >= matchLine)
				{
					if (bufferPoints[bufferIndex + 1].RightIndex > matchLine)
					{
						//Left sequence
						bufferPoints[bufferLeft] = bufferCandidate;
						bufferLeft = bufferIndex + 1;
						bufferCandidate = new MatchLink(list1Line, matchLine, bufferPoints[bufferIndex]);
					}
					if (bufferIndex == bufferUsed)
					{
						//Right sequence
						bufferPoints[bufferUsed + 2] = bufferPoints[bufferUsed + 1];
						bufferUsed = bufferUsed + 1;
						break;
					}
				}
				if (list2Sub[match].IsLastInGroup)
					break;
				match++;
			}
			bufferPoints[bufferLeft] = bufferCandidate;
		}
		#endregion

		#region NormalizeLine()

		internal static string NormalizeLine(string unifyString, bool ignoreWhiteSpace, bool caseSensitive)
		{
			if (!ignoreWhiteSpace && caseSensitive)
				return unifyString;

			//unify whitespace
			if (ignoreWhiteSpace)
				unifyString = UnifyWhiteSpace(unifyString);
			if (!caseSensitive)
				unifyString = unifyString.ToLower();
			return unifyString;
		}

		#endregion

		#region comparison classes
		private class HashKeyComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				LineHash lp = (LineHash)x;
				int hashCode = (int)y;
				if (lp.HashCode < hashCode)
					return -1;
				if (lp.HashCode > hashCode)
					return 1;
				return 0;
			}

			#endregion
		}

		private class LineHashComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				LineHash lp1 = (LineHash)x;
				LineHash lp2 = (LineHash)y;
				if (lp1.HashCode < lp2.HashCode)
					return -1;
				if (lp1.HashCode > lp2.HashCode)
					return 1;
				if (lp1.LineNumber < lp2.LineNumber)
					return -1;
				if (lp1.LineNumber > lp2.LineNumber)
					return 1;
				return 0;
			}

			#endregion
		}

		private class MatchKeyComparer : IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				MatchLink lcsPosition = (MatchLink)x;
				int list2Line = (int)y;
				if (lcsPosition.RightIndex < list2Line)
					return -1;
				if (lcsPosition.RightIndex > list2Line)
					return 1;
				return 0;
			}

			#endregion
		}
		#endregion;

	}
}
