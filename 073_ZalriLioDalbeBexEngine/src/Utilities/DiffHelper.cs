/*
 * Diffs two strings line by line and returns aligned left/right rows. Text is split into lines,
 * and with ignoreWhiteSpace, lines blank after trimming are set aside. Each remaining line is
 * hashed after StripSpaces normalizes it. Lines are matched by a longest-common-subsequence
 * search: V and E group the right lines by hash, Merge grows the candidate chain K, and hash
 * matches are then rechecked by text. Unmatched runs are paired by OutputRange, set-aside blank
 * lines come back as blank rows, and each row becomes a ComparisonString that says whether its
 * sides differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZalriLio.DalbeBex.Engine.Utilities
{
    public static class DiffHelper
    {
        /// <summary>
        /// Null input counts as no lines. preserveNewLineCharacters keeps line endings on each
        /// line, so without ignoreWhiteSpace they take part in the comparison.
        /// </summary>
        public static List<ComparisonString> CompareStrings(string string1, string string2, bool ignoreWhiteSpace,
            bool caseSensitive, bool preserveNewLineCharacters = false)
        {
            IList<string> lines1 = string1 == null ? new string[0] : BreakOnCRLF(string1, preserveNewLineCharacters);
            IList<string> lines2 = string2 == null ? new string[0] : BreakOnCRLF(string2, preserveNewLineCharacters);
            return CompareStrings(lines1, lines2, ignoreWhiteSpace, caseSensitive);
        }

        private static List<ComparisonString> CompareStrings(IList<string> lines1, IList<string> lines2, bool ignoreWhiteSpace, bool caseSensitive)
        {
            // Each index map lists which original line numbers take part. With ignoreWhiteSpace,
            // lines a, blank, b give the map 0, 2; without it the map holds every index.
            IList<int> indexMap1 = new List<int>();
            IList<int> indexMap2 = new List<int>();
            for (int i = 0; i < lines1.Count; i++) if (!ignoreWhiteSpace || lines1[i].Trim().Length > 0) indexMap1.Add(i);
            for (int i = 0; i < lines2.Count; i++) if (!ignoreWhiteSpace || lines2[i].Trim().Length > 0) indexMap2.Add(i);
            int[] intIndexMap1 = new int[indexMap1.Count];
            int[] intIndexMap2 = new int[indexMap2.Count];
            indexMap1.CopyTo(intIndexMap1, 0);
            indexMap2.CopyTo(intIndexMap2, 0);
            int n1 = intIndexMap1.Length;
            int n2 = intIndexMap2.Length;
            List<ComparisonString> result = new List<ComparisonString>();

            // V is 1-based: V[0] stays null, and the sort and searches start at index 1.
            ElementV[] V = new ElementV[n2 + 1];
            for (int j = 1; j <= n2; j++)
            {
                // Matching uses hash codes of normalized text, so different lines with equal
                // hashes can match here; they are removed after the chain is built.
                V[j] = new ElementV(j, StripSpaces(lines2[intIndexMap2[j - 1]], ignoreWhiteSpace, caseSensitive).GetHashCode());
            }
            // Sorted by hash, then line number, so each hash class forms a run in ascending line
            // order.
            Array.Sort(V, 1, V.Length - 1);
            ElementE[] E = new ElementE[n2 + 1];
            for (int j = 1; j <= n2; j++)
            {
                // E[j] records V[j]'s line and whether it ends its hash run; e.g. hashes 5, 5, 9
                // give Last false, true, true.
                E[j] = new ElementE(V[j].LineNumber, j == n2 || V[j + 1].HashCode != V[j].HashCode);
            }
            // Sentinel, so E[p-1].Last is also true for the first run, marking where every class
            // starts.
            E[0] = new ElementE(0, true);

            // matchLine[i] is the E index where the class of left line i begins, or 0 when no
            // right line has the same hash.
            int[] matchLine = new int[n1 + 1];
            for(int i = 1; i <= n1; i++)
            {
                int x = StripSpaces(lines1[intIndexMap1[i - 1]], ignoreWhiteSpace, caseSensitive).GetHashCode();
                // The hash-only comparer can land anywhere inside a run, so the start of the run
                // is found below.
                int binaryIndex = Array.BinarySearch(V, 1, V.Length - 1, new ElementV(-1, x), new ElementVHashCodeComparer());
                matchLine[i] = 0;

                if(binaryIndex > 0)
                {
                    // The previous entry ends a run, so binaryIndex is already the first element
                    // of this one.
                    if(E[binaryIndex - 1].Last)
                    {
                        matchLine[i] = binaryIndex;
                    }
                    else
                    {
                        int j;
                        // Steps back to just before the run, then forward to the first entry whose
                        // predecessor ends a run.
                        for (j = binaryIndex; j > 0 && V[j].HashCode == x; j--) ;
                        j = j + 1;
                        for (; j <= V.Length && V[j].HashCode == x; j++)
                        {
                            if(E[j-1].Last) 
                            {
                                matchLine[i] = j;
                                break;
                            }
                        }
                    }
                }
            }

            // K[s] holds the candidate ending a common subsequence of length s at the smallest
            // right line. K needs room for the longest possible subsequence plus two sentinels.
            Candidate[] K = new Candidate[Math.Min(n1, n2)+2];
            K[0] = new Candidate(0, 0, null);
            // Fence whose B is above every right line, so a search always finds a larger B.
            K[1] = new Candidate(n1 + 1, n2 + 1, null);
            int k = 0;
            // Left lines are fed in order, and k tracks the longest length found so far.
            for(int i = 1; i <= n1; i++)
            {
                if (matchLine[i] != 0)
                {
                    Merge(K, ref k, i, E, matchLine[i]);
                }
            }
            
            int[] matchedLines = new int[n1+1];
            // Following the chain back from K[k] yields the matched pairs; K[0] only writes
            // matchedLines[0].
            for (Candidate c = K[k]; c != null; c = c.PreviousCandidate)
            {
                matchedLines[c.A] = c.B;
            }

            for(int i = 1; i <= n1; i++)
            {
                // Drops pairs whose normalized text differs, which can only come from a hash
                // collision.
                if ((matchedLines[i] != 0) && (StripSpaces(lines1[intIndexMap1[i - 1]], ignoreWhiteSpace, caseSensitive) != StripSpaces(lines2[intIndexMap2[matchedLines[i] - 1]], ignoreWhiteSpace, caseSensitive)))
                {
                    matchedLines[i] = 0;
                }
            }


            // piv1 and piv2 are the first unconsumed line on each side. The gap before each match
            // goes to OutputRange, then the match itself is added as 0-based indices.
            int piv1 = 1;
            int piv2 = 1;
            IList<int> lps = new List<int>();
            IList<int> rps = new List<int>();
            for (int i = 1; i <= n1; i++)
            {
                if (matchedLines[i] != 0)
                {
                    OutputRange(piv1, i - 1, piv2, matchedLines[i] - 1, lps, rps);
                    lps.Add(i-1);
                    rps.Add(matchedLines[i] - 1);
                    piv1 = i + 1;
                    piv2 = matchedLines[i] + 1;
                }
            }
            // Flushes whatever follows the last match, or everything when nothing matched.
            OutputRange(piv1, n1, piv2, n2, lps, rps);

            // lps and rps hold 0-based filtered indices, with -1 meaning no line on that side.
            for (int cnt = 0; cnt < lps.Count; cnt++)
            {
                int i = lps[cnt];
                int j = rps[cnt];
                int spaceCount0 = 0;
                int spaceCount1 = 0;
                if (i > 0)
                {
                    // Counts the lines set aside between this kept line and the previous one; e.g.
                    // map 0, 3 gives 2 at i = 1. Only gaps after an earlier kept line are counted.
                    spaceCount0 = intIndexMap1[i] - intIndexMap1[i - 1] - 1;
                }
                if (j > 0)
                {
                    spaceCount1 = intIndexMap2[j] - intIndexMap2[j - 1] - 1;
                }
                // Adds blank rows for the set-aside lines, as many as the larger gap. A side with
                // no kept lines at all gets null instead of an empty string.
                for(int cnt2 = 0; cnt2 < spaceCount0 || cnt2 < spaceCount1; cnt2++)
                {
                    if (intIndexMap2.Length == 0)
                    {
                        result.Add(new ComparisonString("", null));
                    }
                    else
                        if (intIndexMap1.Length == 0)
                        {
                            result.Add(new ComparisonString(null, ""));
                        }
                        else
                        {
                            result.Add(new ComparisonString("", ""));
                        }
                }
                if (i >= 0 && j >= 0)
                {
                    // Both sides present, so Different is computed from the normalized text.
                    result.Add(new ComparisonString(lines1[intIndexMap1[i]], lines2[intIndexMap2[j]], ignoreWhiteSpace, caseSensitive));
                }
                if (i < 0)
                {
                    result.Add(new ComparisonString(null, lines2[intIndexMap2[j]]));
                }
                if (j < 0)
                {
                    result.Add(new ComparisonString(lines1[intIndexMap1[i]], null));
                }
            }
            // Set-aside lines after the last kept line; e.g. 5 lines with the last kept at index 2
            // leave 2.
            int trailingSpaceCount1 = 0;
            int trailingSpaceCount2 = 0;
            if(intIndexMap1.Length != 0)
            {
                trailingSpaceCount1 = lines1.Count - intIndexMap1[n1-1]-1;
            }
            if(intIndexMap2.Length != 0)
            {
                trailingSpaceCount2 = lines2.Count - intIndexMap2[n2-1]-1;
            }
            for(int cnt2 = 0; cnt2 < trailingSpaceCount1 || cnt2 < trailingSpaceCount2; cnt2++)
                {
                    if (intIndexMap2.Length == 0)
                    {
                        result.Add(new ComparisonString("", null));
                    }
                    else
                        if (intIndexMap1.Length == 0)
                        {
                            result.Add(new ComparisonString(null, ""));
                        }
                        else
                        {
                            result.Add(new ComparisonString("", ""));
                        }
                }
            return result;
        }
        /// <summary>
        /// Adds left line i to the candidate chain, trying the right lines of its hash class from E
        /// index p to the end of the class, in ascending line order.
        /// </summary>
        private static void Merge(Candidate[] K, ref int k, int i, ElementE[] E, int p)
        {
            int r = 0;
            // c is the candidate waiting to be written into K[r]. The write is delayed so that
            // later right lines of the same class still search the old thresholds.
            Candidate c = K[0];

            for (; ; p++)
            {
                int j = E[p].LineNumber;

                // Finds where j falls among K[r..k], which is ordered by B.
                int bes=Array.BinarySearch(K, r, k - r + 1, new Candidate(-1, j, null), new CandidateBComparer());
                // An exact hit means some chain already ends at j, so step back one. Otherwise
                // ~bes is the insertion point, and one less is the last slot with B < j.
                if (bes >= 0)
                {
                    --bes;
                }
                else
                {
                    bes = ~bes - 1;
                }
                // The chain in K[bes] can be extended by (i, j), giving length bes + 1.
                if(bes >= r && bes <= k && K[bes].B < j && K[bes+1].B >= j)
                {
                    // This is only an improvement when j is below the current end for length bes +
                    // 1.
                    if (K[bes + 1].B > j)
                    {
                        K[r] = c;
                        r = bes + 1;
                        c = new Candidate(i, j, K[bes]);
                    }
                    // The length grew by one: shift the fence up a slot and stop scanning this
                    // class.
                    if (bes == k)
                    {
                       
                        K[k + 2] = K[k + 1];
                        ++k;
                        break;
                    }
                }
                
                // Stop at the end of the hash class.
                if (E[p].Last)
                {
                    break;
                }
            }
            // Writes the last pending candidate.
            K[r] = c;
        }
        /// <summary>
        /// Pairs the leftover lines i1..i2 and j1..j2 row by row as 0-based indices, with -1 on
        /// whichever side runs out first; e.g. (3, 4, 5, 5) adds (2, 4) then (3, -1).
        /// </summary>
        private static void OutputRange(int i1, int i2, int j1, int j2, ICollection<int> leftPointers, ICollection<int> rightPointers)
        {
            while (i1 <= i2 || j1 <= j2)
            {
                if ((i1 <= i2) && (j1 <= j2))
                {
                    leftPointers.Add(i1 - 1);
                    rightPointers.Add(j1 - 1);
                }
                else if (j1 > j2)
                {
                    leftPointers.Add(i1 - 1);
                    rightPointers.Add(-1);
                }
                else
                {
                    leftPointers.Add(-1);
                    rightPointers.Add(j1 - 1);
                }
                ++i1;
                ++j1;
            }

        }
        /// <summary>
        /// Normalizes a line for comparing. It returns the line unchanged when whitespace counts
        /// and case matters; otherwise it collapses whitespace and/or lower-cases the text.
        /// </summary>
        private static string StripSpaces(string s, bool ignoreWhiteSpace, bool caseSensitive)
        {
            if(!ignoreWhiteSpace & caseSensitive)
            {
                return s;
            }
            if (ignoreWhiteSpace)
            {
                s = StripWhiteSpace(s);
            }
            if (!caseSensitive)
            {
                s = s.ToLower();
            }
            return s;
        }
        

        /// <summary>
        /// Characters beside which collapsed whitespace is dropped entirely.
        /// </summary>
        private const string PUNCTUATION = "!£$%^&*()_+-=':;@~#/?.>,<{}[]";
        private static readonly HashSet<char> s_Punctuation = new HashSet<char>(PUNCTUATION);

        /// <summary>
        /// Collapses each run of space, tab, CR and LF to one space, or to nothing at the start, at
        /// the end, or next to a punctuation character; e.g. "f ( x )" becomes "f(x)" and "a  b"
        /// becomes "a b".
        /// </summary>
        private static string StripWhiteSpace(string text)
        {
            var builder = new StringBuilder(text.Length);
            int characterPointer;
            for (characterPointer = 0; characterPointer < text.Length; characterPointer++)
            {
                var @char = text[characterPointer];
                if (@char == ' ' || @char == '\r' || @char == '\n' || @char == '\t')
                {
                    // look backwards, so we can check the character before the run of white space
                    int backPointer = characterPointer - 1;
                    // move to past the run of white space
                    while (characterPointer < text.Length && (text[characterPointer] == ' ' || text[characterPointer] == '\r' || text[characterPointer] == '\n' || text[characterPointer] == '\t'))
                    {
                        characterPointer++;
                    }

                    // A space is kept only between two non-punctuation characters, and only once
                    // text has already been written.
                    if (builder.Length != 0 && characterPointer < text.Length && !s_Punctuation.Contains(text[characterPointer])
                        && (backPointer == -1 || !s_Punctuation.Contains(text[backPointer])))
                    {
                        builder.Append(' ');
                    }

                    // The first non-whitespace character after the run is appended below in place
                    // of the whitespace.
                    if (characterPointer < text.Length)
                    {
                        @char = text[characterPointer];
                        // no longer actually white space
                    }
                }
                if (characterPointer < text.Length)
                {
                    builder.Append(@char);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Splits on CRLF, lone CR or lone LF, and a final line ending adds no empty line after it.
        /// For example, a, CR, LF, b gives "a" and "b", or "a" with its CR LF kept when
        /// preserveNewLineCharacters is set.
        /// </summary>
        private static string[] BreakOnCRLF(string text, bool preserveNewLineCharacters)
        {
            IList<string> lines = new List<string>();
            int startPos = 0;
            int newLineAdjustment = 0;
            if (preserveNewLineCharacters)
            {
                newLineAdjustment = 1;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\r')
                {
                    // This is where it gets tricky because the length of the actual string we are
                    // going to raise is different from the string we are single stepping over
                    // because it includes the carriage returns (line feeds). So here
                    // we deal with CRLF as a 2 character match and LF only as a 1 character
                    // match. We need to deal with the fact that a CR could match the EOF, or another CR.
                    int newLength = i - startPos;
                    // CR followed by LF counts as one ending; i skips the LF so it does not end
                    // another line.
                    if (i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++; // we matched 2 characters
                        if (preserveNewLineCharacters)
                        {
                            newLength = newLength + 1;
                        }
                    }
                    lines.Add(text.Substring(startPos, newLength + newLineAdjustment));
                    startPos = i + 1;
                }
                else if (text[i] == '\n')
                {
                    lines.Add(text.Substring(startPos, i - startPos + newLineAdjustment));
                    startPos = i + 1;
                }
                else if (i == text.Length - 1)
                {
                    // The last line, which has no ending, is taken when its final character is
                    // reached.
                    lines.Add(text.Substring(startPos, text.Length - startPos));
                }
            }
            string[] resultLines = new string[lines.Count];
            lines.CopyTo(resultLines, 0);
            return resultLines;
        }

        /// <summary>
        /// A right-side line and its hash, sorted by hash and then by line number.
        /// </summary>
        private class ElementV : IComparable<ElementV>
        {
            public readonly int HashCode;
            public readonly int LineNumber;
            public ElementV(int lineNumber, int hashCode)
            {
                LineNumber = lineNumber;
                HashCode = hashCode;
            }
            public int CompareTo(ElementV other)
            {
                if (other == null)
                {
                    return 1;
                }
                if (HashCode < other.HashCode)
                {
                    return -1;
                }
                if(HashCode > other.HashCode)
                {
                    return 1;
                }
                if(LineNumber < other.LineNumber)
                {
                    return -1;
                }
                if(LineNumber > other.LineNumber)
                {
                    return 1;
                }
                return 0;
            }
        }
   
        /// <summary>
        /// Entry of the hash-sorted right lines; Last marks the end of a run of equal hashes.
        /// </summary>
        private class ElementE
        {
           
            public readonly bool Last;
            public readonly int LineNumber;
            public ElementE(int lineNumber, bool last)
            {
                LineNumber = lineNumber;
                Last = last;
            }
        }
        
        
        /// <summary>
        /// Match of left line A to right line B, linked to the match before it in the same common
        /// subsequence.
        /// </summary>
        private class Candidate
        {
            public readonly int A;
            public readonly int B;
            public readonly Candidate PreviousCandidate;
            public Candidate(int a, int b, Candidate candidate)
            {
                A = a;
                B = b;
                PreviousCandidate = candidate;
            }
        }
        
        /// <summary>
        /// Compares by hash only, so a search can hit any member of a run.
        /// </summary>
        private class ElementVHashCodeComparer : IComparer<ElementV> {
            public int Compare(ElementV x, ElementV y)
            {
                if (x.HashCode < y.HashCode)
                {
                    return -1;
                }
                if (x.HashCode > y.HashCode)
                {
                    return 1;
                }

                return 0;
            }
        }
        /// <summary>
        /// Orders candidates by right line B for the search in Merge.
        /// </summary>
        private class CandidateBComparer : IComparer<Candidate> {
            public int Compare(Candidate x, Candidate y)
            {
                if (x.B < y.B)
                {
                    return -1;
                }
                if (x.B > y.B)
                {
                    return 1;
                }

                return 0;
            }
        }
        /// <summary>
        /// One output row; a null side means the row has no line there.
        /// </summary>
        public class ComparisonString
        {
            public ComparisonString(string leftString, string rightString)
            {
                LeftString = leftString;
                RightString = rightString;
                // Plain ordinal comparison, used for blank filler rows and one-sided rows.
                m_Different = LeftString != RightString;
            }

            public ComparisonString(string leftString, string rightString, bool ignoreWhiteSpace, bool caseSensitive)
            {
                LeftString = leftString;
                RightString = rightString;
                // A missing side always counts as different; otherwise the normalized texts are
                // compared.
                m_Different = leftString == null  || rightString == null || DiffHelper.StripSpaces(LeftString, ignoreWhiteSpace, caseSensitive) !=
                               DiffHelper.StripSpaces(RightString, ignoreWhiteSpace, caseSensitive);
            }

            public string LeftString { get; private set; }
            public string RightString { get; private set; }
            private bool m_Different;
            /// <summary>
            /// Settable, so callers can override the computed result.
            /// </summary>
            public virtual bool Different
            {
                get { return m_Different; }
                set { m_Different = value; }
            }
            public bool LeftStringPresent
            {
                get { return LeftString != null; }
            }
            public bool RightStringPresent
            {
                get { return RightString != null; }
            }
        }
    }
}
