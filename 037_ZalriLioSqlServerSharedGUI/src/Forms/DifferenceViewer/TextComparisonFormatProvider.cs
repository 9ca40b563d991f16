/*
 * Supplies run-by-run character formatting for one side of one compared line. The constructor gets
 * or computes per-character difference flags. GetNextFormat then walks the characters from the
 * index set by MoveTo and reports each point where fore colour, back colour or selection changes,
 * with GetColourOfCharacter deciding each character's colours. The flags come from a
 * Needleman-Wunsch alignment of the left and right strings and are kept in a static cache that all
 * instances share until ClearLineState empties it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using static ZalriLio.DalbeBex.Engine.Utilities.DiffHelper;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer
{
	internal class TextComparisonFormatProvider : ICharacterFormatProvider
	{
        /// <summary>
        /// Alignment flags keyed only by line number: index 0 holds the left string's flags and
        /// index 1 the right string's. An entry stays and is reused for that line number until
        /// ClearLineState is called.
        /// </summary>
        private static readonly Dictionary<int, bool[][]> m_LineCompares = new Dictionary<int, bool[][]>();

        private static readonly char[] m_Space = new char[] { ' ' };

        /// <summary>
        /// Each channel is XORed with the window text colour. With black text (0,0,0) this gives
        /// (255,204,102) for characters marked as different, and the line colour below gives
        /// (255,255,192) for the rest of a differing line.
        /// </summary>
        public static readonly Color DifferenceBackgroundColor
			= Color.FromArgb(
		   		255 ^ SystemColors.WindowText.R,
				204 ^ SystemColors.WindowText.G,
				102 ^ SystemColors.WindowText.B);
		public static readonly Color DifferenceLineBackgroundColor
			= Color.FromArgb(
		   		255 ^ SystemColors.WindowText.R,
				255 ^ SystemColors.WindowText.G,
				192 ^ SystemColors.WindowText.B);
		private readonly bool m_bShowWhiteSpace;
		private readonly bool m_InRight;
        private readonly ComparisonString m_line;
        /// <summary>
        /// Null when the line is too long to align; its characters then get no difference
        /// background.
        /// </summary>
        private readonly bool[][] m_LineCompare;
        private readonly int m_SelectionEnd;
		private readonly int m_SelectionStart;
		private int m_CharIndex;
		private CharacterFormat m_CurrentFormat;
		private bool m_First = true;

		public TextComparisonFormatProvider([NotNull] Label lineDifferencesLabel, int lineNum, [NotNull, ItemNotNull] ComparisonString line, int selectionStart, int selectionEnd, bool inRight, bool showWhiteSpace)
		{
		    m_line = line;
			m_InRight = inRight;

            // The alignment matrix holds (left length + 1) × (right length + 1) ints, so the
            // product of the lengths is computed in a long to avoid int overflow. Two
            // 1100-character lines give 1,210,000, which is above the 1,048,576 limit, so no
            // alignment is made and the label is shown instead. The limit applies only when both
            // strings are present.
            long neededMemorySize = line.LeftStringPresent ? line.LeftString.Length : 1;
		    neededMemorySize *= line.RightStringPresent ? line.RightString.Length : 1;
            if (line.LeftStringPresent && line.RightStringPresent && neededMemorySize > 1*1024*1024)
            {
                m_LineCompare = null;
                lineDifferencesLabel.Visible = true;
            }
            else
            {
                m_LineCompare = GetLineDifferences(lineNum, line, showWhiteSpace);
                lineDifferencesLabel.Visible = false;
            }
            m_bShowWhiteSpace = showWhiteSpace;
			m_CharIndex = 0;
			m_CurrentFormat = new CharacterFormat();
			m_SelectionStart = selectionStart;
			m_SelectionEnd = selectionEnd;
		}

		public CharacterFormat CurrentFormat
		{
			get { return m_CurrentFormat; }
		}

		/// <summary>
		/// Makes the next GetNextFormat call report the format at charIndex itself rather than
		/// advancing past it.
		/// </summary>
		public void MoveTo(int charIndex)
		{
			m_First = true;
			m_CharIndex = charIndex;
		}

		/// <summary>
		/// Returns true with CurrentFormat describing a run that begins at Start. Example: with
		/// selection 3..6 in uniformly coloured text, MoveTo(0) gives runs starting at 0, 3 and 6,
		/// and the next call returns false at the end of the text.
		/// </summary>
		public bool GetNextFormat(int maxChar)
		{
			bool found;
			if (m_First)
			{
				m_First = false;
				m_CurrentFormat.Start = m_CharIndex;
				m_CurrentFormat.ForeColor = GetColourOfCharacter(m_CharIndex, out found, out m_CurrentFormat.BackColor);
				m_CurrentFormat.Selected = m_CharIndex >= m_SelectionStart && m_CharIndex < m_SelectionEnd;
				return true;
			}

			Color newBackColor;

			while (true)
			{
				m_CharIndex++;
				Color newForeColor = GetColourOfCharacter(m_CharIndex, out found, out newBackColor);
				if (!found) return false;

				bool newSelected = m_CharIndex >= m_SelectionStart && m_CharIndex < m_SelectionEnd;
				if (m_CurrentFormat.ForeColor != newForeColor || m_CurrentFormat.Selected != newSelected || m_CurrentFormat.BackColor != newBackColor)
				{
					m_CurrentFormat.ForeColor = newForeColor;
					m_CurrentFormat.BackColor = newBackColor;
					m_CurrentFormat.Selected = newSelected;
					break;
				}
				// The character at maxChar is still compared before stopping, so a change exactly
				// there is reported.
				if (m_CharIndex >= maxChar) return false;
			}
			m_CurrentFormat.Start = m_CharIndex;
			return true;
		}

		public static void ClearLineState()
		{
			m_LineCompares.Clear();
		}

        /// <summary>
        /// A line with one side missing gets all-false flags for the present side and an empty
        /// array for the absent side. Its characters therefore get the line background rather than
        /// the difference background.
        /// </summary>
        private static bool[][] GetLineDifferences(int lineNum, ComparisonString line, bool showWhiteSpace)
        {
            bool[][] lineCompare;
            var lineCompareCache = showWhiteSpace ? m_LineCompares : m_LineCompares;
            if (!lineCompareCache.TryGetValue(lineNum, out lineCompare))
            {
                if (!line.LeftStringPresent)
                {
                    lineCompare = new bool[2][];
                    lineCompare[0] = new bool[0];
                    lineCompare[1] = new bool[line.RightString.Length];
                }
                else if (!line.RightStringPresent)
                {
                    lineCompare = new bool[2][];
                    lineCompare[0] = new bool[line.LeftString.Length];
                    lineCompare[1] = new bool[0];
                }
                else
                {
                    lineCompare = NeedlemanWunsch(line.LeftString, line.RightString,
                        showWhiteSpace ? WhiteSpace.Spaces : m_Space);
                }
                lineCompareCache.Add(lineNum, lineCompare);
            }
            return lineCompare;
        }

        /// <summary>
        /// Scores a match +1, a mismatch -5 and a gap -1, then traces back from the bottom-right
        /// cell and marks each character the path does not pair with an equal one. Two gaps (-2)
        /// always beat one mismatch (-5), so diagonal steps only ever pair equal characters.
        /// Example: "abc" against "abd" marks 'c' and 'd'.
        /// </summary>
        private static bool[][] NeedlemanWunsch(string leftString, string rightString, char[] splitAt)
        {
            char[] g1 = leftString.ToCharArray();
            char[] g2 = rightString.ToCharArray();

            int[,] F = new int[g1.Length + 1, g2.Length + 1];

            bool[][] marked = new bool[2][];

            int gap = -1;

            marked[0] = new bool[g1.Length];
            marked[1] = new bool[g2.Length];

            // Initialize the first row and column of the matrix.
            for (int i = 0; i <= g1.Length; i++) { F[i, 0] = -i; }
            for (int j = 1; j <= g2.Length; j++) { F[0, j] = -j; }

            // Move along the array.
            for (int i = 1; i < g1.Length + 1; i++)
            {
                for (int j = 1; j < g2.Length + 1; j++)
                {
                    // Checks if the charachter we're looking at matches.
                    int diag = (g1[i - 1] == g2[j - 1]) ? 1 :
                        -5; // Mismatch penalty
                    // Finds the maximum score.
                    F[i, j] = Math.Max((F[i - 1, j - 1] + diag), Math.Max((F[i - 1, j] + gap), (F[i, j - 1] + gap)));
                }
            }

            // Build the return value and backtrace the matrix to find the 
            // optimal alignment
            // and mark the process.

            int m = g1.Length;
            int n = g2.Length;
            // One of the three tests always holds, because F[m, n] is the maximum of those same
            // three sums. Ties prefer the diagonal, then consuming a right character.
            while (m > 0 && n > 0)
            {
                int diag = (g1[m - 1] == g2[n - 1]) ? 1 : -5;

                if (F[m, n] == F[m - 1, n - 1] + diag)
                {
                    m--;
                    n--;
                    continue;
                }

                if (F[m, n] == F[m, n - 1] + gap)
                {
                    marked[1][n - 1] = true;
                    n--;
                    continue;
                }

                if (F[m, n] == F[m - 1, n] + gap)
                {
                    marked[0][m - 1] = true;
                    m--;
                    continue;
                }
            }

            // Once one string is used up, every remaining character of the other has no partner
            // and is marked.
            if (n > 0)
            {
                for (; n > 0; n--)
                {
                    marked[1][n - 1] = true;
                }
            }
            else if (m > 0)
            {
                for (; m > 0; m--)
                {
                    marked[0][m - 1] = true;
                }
            }

            return marked;
        }

        /// <summary>
        /// found is false once charIndex is past this side's text, which ends GetNextFormat's scan.
        /// Lines not flagged Different keep a transparent background. On differing lines, marked
        /// characters get DifferenceBackgroundColor and the others get
        /// DifferenceLineBackgroundColor.
        /// </summary>
        private Color GetColourOfCharacter(int charIndex, out bool found, out Color backColour)
        {
            found = false;
            backColour = Color.Transparent;

            string lineText;
            if (m_InRight)
            {
                lineText = m_line.RightString;
            }
            else
            {
                lineText = m_line.LeftString;
            }

            if (lineText == null || lineText.Length <= charIndex)
            {
                return SystemColors.WindowText;
            }
            found = true;

            if (m_line.Different)
            {
                if (m_LineCompare == null)
                {
                    return SystemColors.WindowText;
                }

                backColour = m_LineCompare[m_InRight ? 1 : 0][charIndex] ? DifferenceBackgroundColor : DifferenceLineBackgroundColor;

                // Show whitespace chars as red (in comparison mode)
                if (m_bShowWhiteSpace && WhiteSpace.IsWhiteSpace(lineText[charIndex]))
                {
                    return Color.Red;
                }

                // See which side is missing/different
                if (m_line.LeftStringPresent && m_line.RightStringPresent)
                {
                    return SystemColors.WindowText;
                }
                if (m_line.LeftStringPresent)
                {
                    return SystemColors.WindowText;
                }
                return SystemColors.WindowText;
            }
            else
            {
                if (m_bShowWhiteSpace && WhiteSpace.IsWhiteSpace(lineText[charIndex]))
                {
                    return Color.Red;
                }
                return SystemColors.WindowText;
            }
        }
    }
}
