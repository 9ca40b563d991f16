/*
 * Shows two versions of a database object's script side by side, with a centre strip of per-line
 * icons and a difference scroll bar, and keeps the two text boxes in step. Display takes the
 * line-paired comparison strings, clears differences that are only trailing punctuation or
 * whitespace, and fills both boxes. It then aligns the SQL tokens of each differing line with a
 * Needleman–Wunsch pass and marks the characters of unmatched tokens. Scrolling, caret moves and
 * region collapse or expand on either side are mirrored to the other side. Each mirror uses a
 * boolean guard so the echoed event from the other box is ignored. Find, next and previous
 * difference, and the toolbar enable flags go through the shared IObjectDiffState, which must be
 * assigned before the control handles mouse, caret or find input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.Shared.Controls.TextBoxControls;
using ZalriLio.Shared.Utils.TextDifferencing;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	internal class TextComparison : UserControl, IListener<SynchronizationDirectionChanged>
	{
		private readonly ILogger m_Logger;
		/// <summary>
		/// Line-paired strings from the last Display call; index i is the same logical line in both
		/// boxes and in the lexer token lists. Stays null until Display runs, and painting the
		/// centre strip is skipped while it is null.
		/// </summary>
		private List<ComparisonString> m_ComparisonStrings;
		private static readonly StringComparer s_CaseSensitiveStringComparer;
		private static readonly StringComparer s_CaseInsensitiveStringComparer;
		/// <summary>
		/// Re-entrancy guards. While one box's change is copied to the other, the other box's
		/// echoed event is ignored, so the two handlers cannot ping-pong.
		/// </summary>
		private bool m_ExpandingContractingRegion;
		private bool m_HScrolling;
		private bool m_MovingCaret;
		private IObjectDiffState m_ObjectDiffState;
		/// <summary>
		/// Index of the last comparison string still marked Different after Display's trimming
		/// pass, or -1 when there is none; used only to enable the next and previous buttons.
		/// </summary>
		private int m_MaxDifference = -1;
		private int m_MinDifference = -1;
		/// <summary>
		/// True between BeginUpdate and EndUpdate in Display, so the centre strip does not paint
		/// against half-filled boxes.
		/// </summary>
		private bool m_Updating;
		private bool m_VScrolling;
		private IContainer components;
		private CollapsibleTextBox m_RightText;
		private CollapsibleTextBox m_LeftText;
		private PictureBox m_CenterArrowsPic;
		private DifferenceScrollBar m_DifferenceScrollBar;
		private LineDifferences m_LineDifferences;
		private TextComparisonSearch m_TextComparisonSearch;
		private Panel m_BottomLeftPanel;

		static TextComparison()
		{
			// Both comparers use the current culture; Display picks one from the project's
			// case-sensitivity setting each time it runs.
			s_CaseSensitiveStringComparer = StringComparer.CurrentCulture;
			s_CaseInsensitiveStringComparer = StringComparer.CurrentCultureIgnoreCase;
		}

		public TextComparison()
		{
			// Injection runs first because the logger and the synchronization direction below read
			// injected services.
			ObjectFactory.Inject(this);
			m_Logger = LoggingService.GetLogger("TextComparison");
			InitializeComponent();
			// The centre strip shows a highlight for the caret line, so it must repaint whenever
			// either caret moves.
			m_LeftText.CaretPositionChanged += (sender, args) => m_CenterArrowsPic.Invalidate();
			m_RightText.CaretPositionChanged += (sender, args) => m_CenterArrowsPic.Invalidate();
			m_TextComparisonSearch.SetSynchronizationDirection(CurrentProjectService.SynchronizationDirection);

			if (m_DifferenceScrollBar != null)
			{
				// The difference scroll bar measures in left-box lines, so it takes the left box's
				// line height and box.
				m_DifferenceScrollBar.LineHeight = m_LeftText.LineHeight;
				m_DifferenceScrollBar.CollapsibleTextBox = m_LeftText;
			}
		}

		[Inject]
		[Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILoggingService LoggingService { get; set; }

		[Inject]
		[Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ICurrentProjectService CurrentProjectService { get; set; }

		[Inject]
		[Obfuscation(Exclude = true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILexerService LexerService { get; set; }

		/// <summary>
		/// A utility class that holds the part of the in-memory model that captures all the differences identified
		/// by the difference engine. It is used when you wish to regenerate some text without needing to query the
		/// database.
		/// </summary>
		public LineDifferences LineDifferences
		{
			get
			{
				return m_LineDifferences;
			}
			set
			{
				// A null assignment is ignored and the previous instance is kept. A non-null
				// instance gets back-references to this control and both boxes, which horizontal
				// scrolling later relies on through its Refresh call.
				if (value != null)
				{
					m_LineDifferences = value;
					m_LineDifferences.TextComparison = this;
					m_LineDifferences.RightCollapsibleTextBox = m_RightText;
					m_LineDifferences.LeftCollapsibleTextBox = m_LeftText;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsFindVisible
		{
			get { return m_TextComparisonSearch.IsFindVisible; }
			set { m_TextComparisonSearch.IsFindVisible = value; }
		}

		/// <summary>
		/// Callback notification that the directionality of synchronization has changed.
		/// </summary>
		public void OnNext(SynchronizationDirectionChanged message)
		{
			// The message itself is not read; the current direction is always taken from the
			// project service.
			m_TextComparisonSearch.SetSynchronizationDirection(CurrentProjectService.SynchronizationDirection);
		}

		public void ResetGroupState()
		{
			m_LeftText.ResetGroupState();
			m_RightText.ResetGroupState();
		}

		public void NextDifference()
		{
			// Only the left box searches; because carets are mirrored, the right box follows it.
			m_LeftText.FindDifference(true, false);
		}

		public void PreviousDifference()
		{
			m_LeftText.FindDifference(false, false);
		}

		protected override void OnResize(EventArgs e)
		{
			// if the width of the form changes the center arrows need to be redrawn and distributed proportionally across the form
			m_CenterArrowsPic.Invalidate();
			base.OnResize(e);
		}

		private void EnableDisableNextPrevDiffButtons(int caretLine)
		{
			// Maps the caret's visual line to a comparison-string index. Example: with differences
			// from 3 to 9, caret on index 5 enables both buttons, and caret on 9 disables Next.
			// With no differences both bounds are -1, so both buttons are disabled.
			int comparison = m_LeftText.GetComparisonStringIndexFromLine(caretLine);

			m_ObjectDiffState.NextDifferenceEnabled = m_MaxDifference >= 0 && comparison < m_MaxDifference;
			m_ObjectDiffState.PrevDifferenceEnabled = m_MinDifference >= 0 && comparison > m_MinDifference;
		}

		private void TextComparison_Layout(object sender, LayoutEventArgs e)
		{
			// Each text column gets half the width less 16, with a floor of 32. Example: 615 wide
			// gives 291, so the left box is 291 minus the scroll-bar width, the arrow strip spans
			// 291 to 323, and the right box starts at 323 and is 291 wide. Only the left box's
			// size is set; it keeps its designer location beside the scroll bar.
			int textWidth = ClientSize.Width/2 - 16;
			if (textWidth < 32) textWidth = 32;

			int textHeight = ClientSize.Height;

			// When the find bar is showing, it takes its height from the bottom of both columns.
			if (m_TextComparisonSearch.Visible)
			{
				textHeight -= m_TextComparisonSearch.Height;
				m_TextComparisonSearch.Top = textHeight;
				m_TextComparisonSearch.Width = ClientSize.Width;
			}

			m_LeftText.Size = new Size(textWidth - m_DifferenceScrollBar.Width, textHeight);
			m_RightText.Bounds = new Rectangle(textWidth + 32, 0, textWidth, textHeight);
			m_CenterArrowsPic.Bounds = new Rectangle(textWidth, 0, 32, textHeight);
			// A 16-pixel panel sits under the difference scroll bar, level with the left box's
			// horizontal scroll bar, and the scroll bar is shortened by that panel's height.
			m_BottomLeftPanel.Bounds = new Rectangle(0, textHeight - 16, m_DifferenceScrollBar.Width, 16);
			m_DifferenceScrollBar.Bounds = new Rectangle(0, 0, m_DifferenceScrollBar.Width, textHeight - m_BottomLeftPanel.Height);
		}

		public IObjectDiffState ObjectDiffState
		{
			set
			{
				// The state is passed down to both boxes and its events are subscribed to here.
				// The mouse-move handler and the difference-button code dereference it without a
				// null check, so it must be set before use.
				m_ObjectDiffState = value;
				m_LeftText.ObjectDiffState = value;
				m_RightText.ObjectDiffState = value;
				m_ObjectDiffState.ShowCollapsibleRegionsChanged += ShowCollapsibleRegionsChanged;
				m_ObjectDiffState.FontSizeChanged += FontSizeChanged;
				m_ObjectDiffState.ShowFindChanged += ShowFindChanged;
			}
		}

		private void ShowCollapsibleRegionsChanged(object sender, EventArgs e)
		{
			m_DifferenceScrollBar.AllowCollapsing = m_ObjectDiffState.ShowCollapsibleRegions;
			m_CenterArrowsPic.Refresh();
		}

		private void ShowFindChanged(object sender, ShowFindEventArgs e)
		{
			if (m_ObjectDiffState.ShowFind)
			{
				// Shows the search bar on the side and with the phrase carried by the event.
				m_TextComparisonSearch.ShowInteractiveSearch(e.LeftSide, e.FindPhrase);
			}
			else
				m_TextComparisonSearch.Visible = false;

			m_CenterArrowsPic.Invalidate();
		}

		private void FontSizeChanged(object sender, EventArgs e)
		{
			m_CenterArrowsPic.Refresh();
		}

		public void Display(ITextualDifferences textualDifferences)
		{
			try
			{
				m_LeftText.BeginUpdate();
				m_RightText.BeginUpdate();
				m_Updating = true;
				// The settings are read once per Display so the whole comparison uses one
				// consistent rule.
				bool ignoreWhiteSpace = CurrentProjectService.IgnoreWhiteSpace;
				IEqualityComparer<string> stringComparer = CurrentProjectService.CaseSensitive
					? (IEqualityComparer<string>)s_CaseSensitiveStringComparer
					: s_CaseInsensitiveStringComparer;
				var whitespaceIngoringStringComparer = new WhitespaceIgnoringStringComparer(stringComparer);
				List<MyRegion> regions = textualDifferences.Regions;
				m_ComparisonStrings = textualDifferences.ComparisonStrings;
				// Reset before the scan, so a document with no differences leaves both bounds at
				// -1.
				m_MinDifference = -1;
				m_MaxDifference = -1;

				for (int i = 0; i < m_ComparisonStrings.Count; i++)
				{
					if (m_ComparisonStrings[i].Different && m_ComparisonStrings[i].LeftStringPresent &&
					    m_ComparisonStrings[i].RightStringPresent)
					{
						// First pass: a differing pair present on both sides is cleared when it
						// differs only by trailing spaces, commas or line breaks. Example: "col1,"
						// against "col1" both trim to "col1", so the line is no longer Different.
						// Headings keep their flag even when the text matches.
						string leftString = m_ComparisonStrings[i].LeftString.TrimEnd(' ', ',', '\r', '\n');
						string rightString = m_ComparisonStrings[i].RightString.TrimEnd(' ', ',', '\r', '\n');
						bool isHeading = m_ComparisonStrings[i].IsHeading;
						if (stringComparer.Equals(leftString, rightString) && !isHeading)
						{
							m_ComparisonStrings[i].Different = false;
						}
					}

					// The first and last still-different indices are recorded here. A line later
					// cleared by the token pass below still counts toward these bounds.
					if (m_ComparisonStrings[i].Different)
					{
						if (m_MinDifference < 0)
							m_MinDifference = i;

						m_MaxDifference = i;
					}
				}

				IObjectTypeDescription objectTypeDescription = ObjectTypeDescription.GetDescription(textualDifferences.DifferenceRow);

				// Both boxes are filled from the same list and regions, so their visual lines stay
				// paired.
				m_LeftText.DisplayDifferences(objectTypeDescription, m_ComparisonStrings, regions);
				m_RightText.DisplayDifferences(objectTypeDescription, m_ComparisonStrings, regions);

				// Get the lexed source for both chunks of sql.
				// For each line of text, perform a diff of the characters on that line from each file. Mark all
				// differences as such.
				IIndexable<IIndexable<SqlToken>> leftTokens = LexerService.GetScriptTokens(true, m_ComparisonStrings);
				IIndexable<IIndexable<SqlToken>> rightTokens = LexerService.GetScriptTokens(false, m_ComparisonStrings);

				ApplyDifferenceHighlighting(stringComparer, whitespaceIngoringStringComparer, leftTokens, rightTokens, ignoreWhiteSpace);

				// The scroll bar is filled after highlighting, so it sees lines the token pass
				// cleared of their Different flag.
				m_DifferenceScrollBar.DisplayDifferences(m_ComparisonStrings, m_LeftText.RegionMarkers);

				m_LeftText.EndUpdate();
				m_RightText.EndUpdate();
				m_Updating = false;
				Refresh();

				// The buttons are recomputed for wherever the caret sits after the refill.
				EnableDisableNextPrevDiffButtons(m_LeftText.CaretLineIndex);
			}
			catch (Exception error)
			{
				// The boxes are released only if the failure happened while they were still in
				// update mode. Both sides' raw text is logged line by line before the exception is
				// rethrown to the caller.
				if (m_Updating)
				{
					m_LeftText.EndUpdate();
					m_RightText.EndUpdate();
					m_Updating = false;
				}
				m_Logger.Error(
				    "Error displaying the PLSQL for objects " + textualDifferences.DifferenceRow.LFullyQualifiedName + " and " +
				    textualDifferences.DifferenceRow.RFullyQualifiedName, error);
				var leftStrings = new StringBuilder();
				var rightStrings = new StringBuilder();
				foreach (ComparisonString cs in textualDifferences.ComparisonStrings)
				{
					if (cs.LeftStringPresent)
						leftStrings.AppendLine(cs.LeftString ?? "**** NULL STRING ****");
					if (cs.RightStringPresent)
						rightStrings.AppendLine(cs.RightString ?? "**** NULL STRING ****");
				}
				m_Logger.Error(leftStrings.ToString());
				m_Logger.Error(rightStrings.ToString());
				throw;
			}
		}

		private void ApplyDifferenceHighlighting(IEqualityComparer<string> stringComparer, IEqualityComparer<string> whitespaceIgnoringStringComparer, IIndexable<IIndexable<SqlToken>> leftTokens, IIndexable<IIndexable<SqlToken>> rightTokens, bool ignoreWhitespace)
		{
			for (int lineNumber = 0; lineNumber < m_ComparisonStrings.Count; lineNumber++)
			{
				ApplyDifferenceHighlightingToLine(stringComparer, whitespaceIgnoringStringComparer, leftTokens, rightTokens, lineNumber, ignoreWhitespace);
			}
		}

		private void ApplyDifferenceHighlightingToLine(IEqualityComparer<string> stringComparer,
			IEqualityComparer<string> whitespaceIgnoringStringComparer,
			IIndexable<IIndexable<SqlToken>> leftTokens, IIndexable<IIndexable<SqlToken>> rightTokens,
			int lineNumber, bool ignoreWhitespace)
		{
			// Each call works on one paired line; headings, lines missing on one side and lines
			// already found equal are left without character marks.
			ComparisonString comparison = m_ComparisonStrings[lineNumber];

			IIndexable<SqlToken> leftLineTokens = leftTokens[lineNumber];
			IIndexable<SqlToken> rightLineTokens = rightTokens[lineNumber];

			if (comparison.IsHeading) return;
			if (!comparison.LeftStringPresent || !comparison.RightStringPresent) return;
			if (!comparison.Different) return;

			string leftString = comparison.LeftString;
			string rightString = comparison.RightString;

			// The alignment passes 1-based positions, so the lambda shifts them back to 0-based
			// token indexes.
			Func<long, long, bool> areEqual = (i, j) =>
				                                  StringEqual(stringComparer, whitespaceIgnoringStringComparer, ignoreWhitespace, leftLineTokens[i - 1], rightLineTokens[j - 1], leftString, rightString);

			// Both token rows are aligned. The result is two flag arrays, one per side, where true
			// marks a token the alignment left unpaired.
			bool[][] wordAlignment = NeedlemanWunsch(
				leftLineTokens.Count,
				rightLineTokens.Count,
				(i, j) => GetSimilarity(i, j, areEqual));
			bool[] leftWordAlignment = wordAlignment[0];
			bool[] rightWordAlignment = wordAlignment[1];

			List<int> leftDifferingSymbols = GetCharacterDifferences(leftLineTokens, leftWordAlignment, ignoreWhitespace).ToList();
			List<int> rightDifferentSymbols = GetCharacterDifferences(rightLineTokens, rightWordAlignment, ignoreWhitespace).ToList();

			leftDifferingSymbols.ForEach(i => m_LeftText.SetCharDifferent(lineNumber, i));
			rightDifferentSymbols.ForEach(i => m_RightText.SetCharDifferent(lineNumber, i));

			// If no chars are different, then we have only seen layout and comment differences, which can be highlighted as diffs to the user but do
			// not really represent differences in the database object definition, so we mark them as such.

			if (!(leftDifferingSymbols.Any() || rightDifferentSymbols.Any())) comparison.Different = false;
		}

		/// <summary>
		/// Calculate the differences of the characters on a line of text, based on the array of tokens on that line and a flag indicating
		/// whether the token has been determined to be a change or not
		/// </summary>
		static IEnumerable<int> GetCharacterDifferences(IIndexable<SqlToken> lineToken, bool[] wordAlignment, bool ignoreWhitespace)
		{
			// The length guard means tokens beyond the flag array are treated as matched.
			for (int tokenIndex = 0; tokenIndex < lineToken.Count; tokenIndex++)
			{
				if (wordAlignment.Length > tokenIndex && wordAlignment[tokenIndex])
				{
					// Only a whitespace token in first position is skipped, and only when
					// whitespace is ignored; whitespace inside the line is still marked.
					if (tokenIndex == 0 && lineToken[tokenIndex].FormattingType == FormattingType.Whitespace && ignoreWhitespace)
						continue; // indentation does not matter.

					SqlToken token = lineToken[tokenIndex];
					// Each column the token covers is yielded, from StartColumn up to StartColumn
					// + Length - 1.
					for (int i = token.StartColumn; i < token.StartColumn + token.Length; i++)
					{
						yield return i;
					}
				}
			}
		}

		static bool[][] NeedlemanWunsch(long leftLength, long rightLength, Func<long, long, int> getSimilarity)
		{
			// maxWeight[i, j] holds the best score for aligning the first i left tokens with the
			// first j right tokens; row 0 and column 0 hold the cost of placing all of those
			// tokens against gaps.
			int[,] maxWeight = new int[leftLength + 1, rightLength + 1];

			// our result should be expressed as false if there is no match, and true if there is a match.
			// we initialise these to false, and only need to set them to true when we see any similarity in our loop
			var result = new[]
				         	{
				         		new bool[leftLength],
				         		new bool[rightLength]
				         	};

			// A gap costs -1 and a mismatch costs -5, so a mismatched pair (-5) always scores
			// below two gaps (-2). A diagonal step is therefore only taken for equal tokens, and
			// every differing token ends up flagged on its own side.
			const int gapPenalty = -1;

			// initialize the gap penalty costs for beginning of left string
			for (int i = 0; i <= leftLength; i++)
			{
				maxWeight[i, 0] = i * gapPenalty;
			}

			// initialize the gap penalty costs for beginning of right string
			for (int j = 1; j <= rightLength; j++)
			{
				maxWeight[0, j] = j * gapPenalty;
			}

			// fill the middle with the best case
			for (int i = 1; i < leftLength + 1; i++)
			{
				for (int j = 1; j < rightLength + 1; j++)
				{
					// getSimilarity receives 1-based positions i and j; the closure maps them to
					// tokens i-1 and j-1.
					int similarity = getSimilarity(i, j);

					int leftright = maxWeight[i - 1, j - 1] + similarity; // match
					int up = maxWeight[i - 1, j] + gapPenalty; // insertion
					int left = maxWeight[i, j - 1] + gapPenalty; // deletion

					maxWeight[i, j] = Math.Max(leftright, Math.Max(up, left));
				}
			}

			// we've now computed the best case - let's now trace back to find the path that gave us this cost
			long l = leftLength;
			long r = rightLength;
			while (l > 0 && r > 0)
			{
				int match = getSimilarity(l, r);
				if (maxWeight[l, r] == maxWeight[l - 1, r - 1] + match)
				{
					// match - diagonal
					l--;
					r--;
				}
				else if (maxWeight[l, r] == maxWeight[l, r - 1] + gapPenalty)
				{
					// deletion - right
					result[1][r - 1] = true;
					r--;
				}
				else if (maxWeight[l, r] == maxWeight[l - 1, r] + gapPenalty)
				{
					// insertion - up
					result[0][l - 1] = true;
					l--;
				}
			}

			// When one side is used up, all remaining tokens of the other side have no partner and
			// are flagged.
			if (r > 0)
			{
				// mark the rest of the r as different
				while (r > 0)
				{
					result[1][r - 1] = true;
					r--;
				}
			}
			else if (l > 0)
			{
				// mark the rest of the l as different
				while (l > 0)
				{
					result[0][l - 1] = true;
					l--;
				}
			}

			return result;
		}

		static int GetSimilarity(long i, long j, Func<long, long, bool> areEqual)
		{
			const int mismatchPenalty = -5;

			// we have an insertion, deletion or whitespace - big negative.
			if (!areEqual(i, j)) return mismatchPenalty;

			return 1;
		}

		/// <summary>
		/// Determines whether the two tokens represent the same text.
		/// </summary>
		private static bool StringEqual(
			IEqualityComparer<string> stringComparer,
			IEqualityComparer<string> whitespaceIgnoringStringComparer,
			bool ignoreWhitespace,
			SqlToken leftToken,
			SqlToken rightToken,
			string leftString,
			string rightString)
		{
			// End-of-line tokens are always compared with the plain comparer, so line breaks are
			// never ignored. Other tokens use the whitespace-ignoring comparer when that setting
			// is on.
			IEqualityComparer<string> comparer = leftToken.FormattingType == FormattingType.EndOfLine || rightToken.FormattingType == FormattingType.EndOfLine
				? stringComparer
				: ignoreWhitespace ? whitespaceIgnoringStringComparer : stringComparer;

			// The comparison runs on the text each token covers in its own line string.
			string leftText = SqlToken.GetText(leftToken, leftString);
			string rightText = SqlToken.GetText(rightToken, rightString);

			return comparer.Equals(leftText, rightText);
		}

		private void m_CenterPicture_MouseDown(object sender, MouseEventArgs e)
		{
			// Try to expand/contract a group
			m_LeftText.ExpandContractGroup(e);

			if (e.Button == MouseButtons.Right)
			{
				// We are only interested in right clicks here
				Point pt = m_CenterArrowsPic.PointToScreen(new Point(e.X, e.Y));
				Point ptLocal = m_LeftText.PointToClient(pt);
				m_LeftText.ShowRightClickMenu(ptLocal.X, ptLocal.Y);
			}
			else if (!Focused)
				Focus();
		}

		private void m_CenterPicture_MouseMove(object sender, MouseEventArgs e)
		{
			// With collapsible regions hidden there are no menu lines, so the cursor is always the
			// arrow.
			if (!m_ObjectDiffState.ShowCollapsibleRegions)
			{
				if (Cursor != Cursors.Arrow)
					Cursor = Cursors.Arrow;
				return;
			}

			// Get the type of line we are over, if applicable
			ComparisonString out_StringComparison;
			CollapsibleTextBox.RegionMarker out_RegionMarker;
			CollapsibleTextBox.LineType out_LineType;
			int out_RegionNameLength;

			// A Y value in this strip maps onto the left box's lines, since both share the same
			// vertical layout.
			m_LeftText.GetComparisonStringFromY(e.Y, out out_StringComparison, out out_RegionMarker, out out_LineType,
			                                    out out_RegionNameLength);

			if (out_LineType == CollapsibleTextBox.LineType.MenuTop || out_LineType == CollapsibleTextBox.LineType.MenuBottom)
			{
				// We are over a menu line
				if (Cursor != Cursors.Hand)
					Cursor = Cursors.Hand;
			}
			else
			{
				// Not over a line, set arrow
				if (Cursor != Cursors.Arrow)
					Cursor = Cursors.Arrow;
			}
		}

		private void m_CenterPicture_Paint(object sender, PaintEventArgs e)
		{
			// Painting is skipped during a Display refill or before the first Display.
			if (m_Updating) return;
			if (m_ComparisonStrings == null) return;

			Graphics g = e.Graphics;

			// Draw lines either side
			Pen pen = UIColors.DiffPaneLinePen;
			g.DrawLine(pen, 0, 0, 0, m_CenterArrowsPic.Height);
			g.DrawLine(pen, m_CenterArrowsPic.Width - 1, 0, m_CenterArrowsPic.Width - 1, m_CenterArrowsPic.Height);

			// Get top/bottom lines
			int lineHeight = m_LeftText.LineHeight;
			int menuHeight = lineHeight * 2;
			var indicatorHeight = lineHeight;
			int iTopLine = m_LeftText.GetTopLine();
			int iBottomLine = m_LeftText.GetBottomLine();

			// Only the left box's visible lines are drawn, each at the Y the left box reports for
			// it.
			for (int lineNumber = iTopLine; lineNumber < iBottomLine; lineNumber++)
			{
				bool lineIsSelected = m_LeftText.CaretLineIndex == lineNumber;

				// Get the line data for this line
				int iY = m_LeftText.GetLineY(lineNumber);

				int out_RegionLength;
				ComparisonString out_StringComparison;
				CollapsibleTextBox.RegionMarker out_RegionMarker;
				CollapsibleTextBox.LineType out_LineType;

				m_LeftText.GetComparisonStringFromLine(lineNumber, out out_StringComparison, out out_RegionMarker,
				                                       out out_LineType, out out_RegionLength);

				bool bNeedDrawBtn = false;

				// A line type of 0 draws nothing in the strip.
				if (out_LineType != 0)
				{
					// Draw the icon
					if (m_ObjectDiffState != null && m_ObjectDiffState.ShowCollapsibleRegions)
					{
						if (out_LineType == CollapsibleTextBox.LineType.MenuTop)
						{
							// A menu-top line starts a two-line group header. Its background and
							// icon are centred over both lines, and the loop skips the next line
							// so it is not drawn again. Example: a 10-pixel image in a 32-wide
							// strip is drawn at x = 11.
							Rectangle r = new Rectangle(0, iY, Bounds.Width, menuHeight);
							DifferenceViewPainting.DrawGroupBackground(e.Graphics, r, DifferenceGroupPart.Middle);

							// Get hold of the one to draw
							Image img = GetRowImage(out_StringComparison, out_LineType, lineIsSelected);
							int imgX = (m_CenterArrowsPic.Width - img.Width)/2;

							int offset = (menuHeight - img.Height)/2;
							g.DrawImage(img, imgX, iY + offset, img.Width, img.Height);

							iY += lineHeight;
							lineNumber++;

							bNeedDrawBtn = true;
						}
						else if (out_LineType == CollapsibleTextBox.LineType.MenuBottom)
						{
							// A menu-bottom line draws the same two-line background shifted up one
							// line, clipped to this line, so only its lower half shows. The clip
							// is restored afterwards.
							RectangleF oldClip = g.ClipBounds;
							g.SetClip(new Rectangle(0, iY, Bounds.Width, indicatorHeight));

							Rectangle r = new Rectangle(0, iY - indicatorHeight, Bounds.Width, menuHeight);
							DifferenceViewPainting.DrawGroupBackground(e.Graphics, r, DifferenceGroupPart.Middle);

							g.SetClip(oldClip);

							// Get hold of the one to draw
							Image img = GetRowImage(out_StringComparison, out_LineType, lineIsSelected);
							int imgX = (m_CenterArrowsPic.Width - img.Width)/2;

							int offset = (menuHeight - img.Height)/2;
							g.DrawImage(img, imgX, (iY - lineHeight) + offset, img.Width, img.Height);

							bNeedDrawBtn = true;
						}
					}

					// Ordinary text lines get the per-line icon whenever a header button was not
					// drawn on this line.
					if (!bNeedDrawBtn || m_ObjectDiffState == null || !m_ObjectDiffState.ShowCollapsibleRegions)
					{
						if (out_LineType == CollapsibleTextBox.LineType.Text)
						{
							// Draw normally
							// Get relevant row icon.
							RowIconType iconType = GetRowIconType(out_StringComparison, out_LineType);
							Image imageToDraw = GetImageForIconType(iconType, lineIsSelected);
							// The selection background is filled on every text line, but the icon
							// is drawn only on lines still marked Different.
							Brush backgroundToUse = GetCentrePanelBackgroundBrush(lineIsSelected, out_StringComparison.Different, iconType);

							int imgX = (m_CenterArrowsPic.Width - imageToDraw.Width)/2;

							int offset = (lineHeight - imageToDraw.Height)/2;
							g.FillRectangle(backgroundToUse, new Rectangle(1, iY, m_CenterArrowsPic.Width - 2, lineHeight));

							if (out_StringComparison.Different)
							{
								g.DrawImage(imageToDraw, imgX, iY + offset, imageToDraw.Width, imageToDraw.Height);
							}
						}
					}
				}
			}

			// Draw extra block of colour at the bottom in line with the left panel scrollbar,
			// don't do this if cursor is bigger than the centre bar.
			if (m_CenterArrowsPic.Height > 16)
			{
				g.FillRectangle(SystemBrushes.Control, 0, m_CenterArrowsPic.Height - 16, m_CenterArrowsPic.Width, 16);
			}
		}

		private static Brush GetCentrePanelBackgroundBrush(bool lineIsSelected, bool different, RowIconType iconType)
		{
			if (lineIsSelected)
			{
				// A selected line uses the stronger blue only when it differs and shows an arrow;
				// any other selected line uses the plain highlight. Unselected lines stay
				// transparent.
				if (!different || iconType != RowIconType.Arrow)
				{
					return UIColors.DiffPaneHighlightBrush;
				}
				return HoneycombBrushes.Blue5;
			}
			return Brushes.Transparent;
		}

		private enum RowIconType
		{
			Equals,
			NotEquals,
			Arrow,
			Cross			
		}

		private Image GetImageForIconType(RowIconType iconType, bool selected)
		{
			switch (iconType)
			{
				case RowIconType.Equals:
					return GetEqualsImage();
				case RowIconType.NotEquals:
					return GetNotEqualsImage();
				case RowIconType.Arrow:
					// The arrow is drawn darker on the caret line than on other lines.
					var hue = selected ? Hue.Blue5 : Hue.Blue1;
					return GetArrowImage(hue);
				case RowIconType.Cross:
					return GetCrossImage();
				default:
					throw new ArgumentOutOfRangeException("iconType", iconType, null);
			}
		}

		private Image GetArrowImage(Hue hue)
		{
			// Any font size other than Small uses the large arrow.
			var arrowImageSize = GetArrowImageSizeForFontSize(m_ObjectDiffState.FontSize);
			return ArrowImagesHelper.GetArrow(CurrentProjectService.SynchronizationDirection, arrowImageSize, hue);
		}

		private static ArrowImageSize GetArrowImageSizeForFontSize(FontSize fontSize)
		{
			switch (fontSize)
			{
				case FontSize.Small:
					return ArrowImageSize.Small;
				case FontSize.Large:
					return ArrowImageSize.Large;
				default:
					return ArrowImageSize.Large;
			}
		}

		private Image GetEqualsImage()
		{
			// Small font uses the 8-pixel image; Large and any other size use the 10-pixel one.
			// The cross and not-equals images below follow the same rule.
			switch (m_ObjectDiffState.FontSize)
			{
				case FontSize.Small:
					return HoneycombImageCache.GetImage(HoneycombImage.equal_8x8, Hue.Black);
				case FontSize.Large:
					return HoneycombImageCache.GetImage(HoneycombImage.equal_10x10, Hue.Black);
				default:
					return HoneycombImageCache.GetImage(HoneycombImage.equal_10x10, Hue.Black);
			}
		}

		private Image GetCrossImage()
		{
			switch (m_ObjectDiffState.FontSize)
			{
				case FontSize.Small:
					return HoneycombImageCache.GetImage(HoneycombImage.cross_8x8, Hue.Red);
				case FontSize.Large:
					return HoneycombImageCache.GetImage(HoneycombImage.cross_10x10, Hue.Red);
				default:
					return HoneycombImageCache.GetImage(HoneycombImage.cross_10x10, Hue.Red);
			}
		}

		private Image GetNotEqualsImage()
		{
			switch (m_ObjectDiffState.FontSize)
			{
				case FontSize.Small:
					return HoneycombImageCache.GetImage(HoneycombImage.icon_different_8, Hue.Red);
				case FontSize.Large:
					return HoneycombImageCache.GetImage(HoneycombImage.icon_different_10, Hue.Red);
				default:
					return HoneycombImageCache.GetImage(HoneycombImage.icon_different_10, Hue.Red);
			}
		}

		private RowIconType GetRowIconType(ComparisonString comparison, CollapsibleTextBox.LineType lineType)
		{
			// Present on both sides: equal lines show the equals icon, group headers show
			// not-equals, and other differing lines show the arrow.
			if (comparison.LeftStringPresent && comparison.RightStringPresent)
			{
				if (comparison.Different == false)
				{
					return RowIconType.Equals;
				}
				if (lineType == CollapsibleTextBox.LineType.MenuTop)
				{
					return RowIconType.NotEquals;
				}
				return RowIconType.Arrow;
			}
			if (lineType == CollapsibleTextBox.LineType.MenuTop)
			{
				return RowIconType.NotEquals;
			}
			// Present only on the left: an arrow when syncing from left to right, a cross
			// otherwise. A line present only on the right mirrors this. A line present on neither
			// side throws.
			if (comparison.LeftStringPresent && !comparison.RightStringPresent)
			{
				if (CurrentProjectService.SynchronizationDirection != SynchronizationDirection.FromLeftDbToRightDb)
				{
					return RowIconType.Cross;
				}
				return RowIconType.Arrow;
			}
			if (!comparison.LeftStringPresent && comparison.RightStringPresent)
			{
				if (CurrentProjectService.SynchronizationDirection != SynchronizationDirection.FromLeftDbToRightDb)
				{
					return RowIconType.Arrow;
				}

				return RowIconType.Cross;				

			}
			throw new Exception("Unable to determine icon type for difference");
		}

		private Image GetRowImage(ComparisonString comparison, CollapsibleTextBox.LineType lineType, bool lineSelected)
		{
			return GetImageForIconType(GetRowIconType(comparison, lineType), lineSelected);
		}

		private void rtfLeft_RegionCollapsed(object sender, CollapsibleTextBox.RegionEventArgs e)
		{
			// Collapsing the right box raises its own RegionCollapsed event. The flag makes that
			// echo a no-op, so the pair does not recurse. The other three region handlers work the
			// same way.
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_RightText.CollapseNamedRegionMarkers(e.RegionName);
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		private void rtfLeft_RegionExpanded(object sender, CollapsibleTextBox.RegionEventArgs e)
		{
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_RightText.ExpandNamedRegionMarkers(e.RegionName);
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		private void rtfRight_RegionCollapsed(object sender, CollapsibleTextBox.RegionEventArgs e)
		{
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_LeftText.CollapseNamedRegionMarkers(e.RegionName);
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		private void rtfRight_RegionExpanded(object sender, CollapsibleTextBox.RegionEventArgs e)
		{
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_LeftText.ExpandNamedRegionMarkers(e.RegionName);
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		public void ColapseAll()
		{
			// Collapse and expand all share the region guard, so the per-region events each box
			// raises during the bulk change are not mirrored back.
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_RightText.CollapseAll();
				m_LeftText.CollapseAll();
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		public void ExpandAll()
		{
			if (!m_ExpandingContractingRegion)
			{
				m_ExpandingContractingRegion = true;
				m_RightText.ExpandAll();
				m_LeftText.ExpandAll();
				m_CenterArrowsPic.Refresh();
				m_ExpandingContractingRegion = false;
			}
		}

		private void rtfLeft_SetupScrollBars(object sender, SetupScrollBarsEventArgs e)
		{
			// The difference scroll bar follows the left box's vertical extent only.
			m_DifferenceScrollBar.VirtualCanvasHeight = e.VirtualCanvasHeight;
			m_DifferenceScrollBar.Enabled = e.VScrollBarEnabled;
			m_DifferenceScrollBar.LargeChange = e.VScrollBarLargeChange;
			m_DifferenceScrollBar.Refresh();

			// The width of the left panel scrollbar should also constrain the width of the right panel scrollbar.
			m_RightText.MinimumWidth = m_LeftText.MaxLineWidth;
		}

		private void rtfRight_SetupScrollBars(object sender, SetupScrollBarsEventArgs e)
		{
			// The width of the right panel scrollbar should also constrain the width of the left panel scrollbar.
			m_LeftText.MinimumWidth = m_RightText.MaxLineWidth;
		}

		/// <summary>
		/// Scrolling the left box raises its VScrolled handler, which brings the right box and this
		/// bar into line.
		/// </summary>
		private void m_DifferenceScrollBar_ValueChanged(object sender, EventArgs e)
		{
			// DifferenceScrollBar uses visual lines
			m_LeftText.ScrollToLine(m_DifferenceScrollBar.Value);
		}

		private void rtfLeft_VScrolled(object sender, EventArgs e)
		{
			// Setting the bar's Value below raises ValueChanged and scrolls the left box again.
			// The m_VScrolling guard stops that from repeating the sync.
			if (!m_VScrolling)
			{
				m_VScrolling = true;
				m_RightText.ScrollToLine(m_LeftText.TopLine);
				m_DifferenceScrollBar.Value = m_LeftText.TopLine;
				m_CenterArrowsPic.Refresh();
				m_LeftText.Refresh();
				m_RightText.Refresh();
				m_VScrolling = false;
			}
		}

		private void rtfRight_VScrolled(object sender, EventArgs e)
		{
			if (!m_VScrolling)
			{
				m_VScrolling = true;
				m_LeftText.ScrollToLine(m_RightText.TopLine);
				m_DifferenceScrollBar.Value = m_RightText.TopLine;
				m_CenterArrowsPic.Refresh();
				m_LeftText.Refresh();
				m_RightText.Refresh();
				m_VScrolling = false;
			}
		}

		private void rtfLeft_HScrolled(object sender, EventArgs e)
		{
			if (!m_HScrolling)
			{
				m_HScrolling = true;
				// Copies the left offset to the right box, then refreshes the line-differences
				// view as well. This relies on LineDifferences having been set.
				m_RightText.ScrollToLeftOffset(m_LeftText.LeftOffset);
				m_LeftText.Refresh();
				m_RightText.Refresh();
				m_LineDifferences.Refresh();
				m_HScrolling = false;
			}
		}

		private void rtfRight_HScrolled(object sender, EventArgs e)
		{
			if (!m_HScrolling)
			{
				m_HScrolling = true;
				m_LeftText.ScrollToLeftOffset(m_RightText.LeftOffset);
				m_LeftText.Refresh();
				m_RightText.Refresh();
				m_LineDifferences.Refresh();
				m_HScrolling = false;
			}
		}

		private void rtfLeft_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
		{
			if (!m_MovingCaret)
			{
				m_MovingCaret = true;
				// The mirrored caret goes to column 0 of the same line. The m_MovingCaret flag
				// drops the other box's resulting event, and the buttons are updated once from the
				// original event.
				m_RightText.MoveCaretPosition(e.CaretLineIndex, 0, false, false);
				m_MovingCaret = false;

				EnableDisableNextPrevDiffButtons(e.CaretLineIndex);
			}
		}

		private void rtfRight_CaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
		{
			if (!m_MovingCaret)
			{
				m_MovingCaret = true;
				m_LeftText.MoveCaretPosition(e.CaretLineIndex, 0, false, false);
				m_MovingCaret = false;

				EnableDisableNextPrevDiffButtons(e.CaretLineIndex);
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+F is always consumed, even when none of the branches applies. Other Ctrl
			// combinations and all other keys go to the base handling.
			if ((keyData & Keys.Control) == Keys.Control) // test ctrl
			{
				Keys bareKey = (keyData & Keys.KeyCode); // test rest
				switch (bareKey)
				{
					case Keys.F:
						// Find
						if (!m_TextComparisonSearch.Visible)
						{
							// left text components should have focus for find toolbar
							m_ObjectDiffState.SetFindVisible(m_LeftText.Focused, m_LeftText.Focused ? m_LeftText.SelectedText : m_RightText.SelectedText);
						}
						else if (m_LeftText.Focused && !m_TextComparisonSearch.SearchLeft)
						{
							// Ctrl-F from the other side!
							m_ObjectDiffState.SetFindVisible(true, m_LeftText.SelectedText);
						}
						else if (m_RightText.Focused && m_TextComparisonSearch.SearchLeft)
						{
							// Ctrl-F from the other side!
							m_ObjectDiffState.SetFindVisible(false, m_RightText.SelectedText);
						}
						else if ((m_LeftText.Focused && m_TextComparisonSearch.SearchLeft) ||
						         (m_RightText.Focused && !m_TextComparisonSearch.SearchLeft))
						{
							// hide find
							m_ObjectDiffState.SetFindHidden();
						}
						return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void m_TextComparisonSearch_Close(object sender, EventArgs e)
		{
			m_ObjectDiffState.SetFindHidden();
		}

		private void rtfLeft_FindThisSide(object sender, EventArgs e)
		{
			m_TextComparisonSearch.SearchLeft = true;
		}

		private void rtfRight_FindThisSide(object sender, EventArgs e)
		{
			m_TextComparisonSearch.SearchLeft = false;
		}

		private void m_TextComparisonSearch_SearchForNext(object sender, SearchEventArgs e)
		{
			// The search runs only in the box currently chosen for find; true and false pick the
			// direction, and the result goes back through the event args.
			e.Found = m_TextComparisonSearch.SearchLeft
				         ? m_LeftText.FindString(e.SearchString, true, false)
				         : m_RightText.FindString(e.SearchString, true, false);
		}

		private void m_TextComparisonSearch_SearchForPrevious(object sender, SearchEventArgs e)
		{
			e.Found = m_TextComparisonSearch.SearchLeft
				         ? m_LeftText.FindString(e.SearchString, false, false)
				         : m_RightText.FindString(e.SearchString, false, false);
		}

		private void rtfLeft_NextDifference(object sender, EventArgs e)
		{
			NextDifference();
		}

		private void rtfLeft_PreviousDifference(object sender, EventArgs e)
		{
			PreviousDifference();
		}

		private void rtfRight_NextDifference(object sender, EventArgs e)
		{
			NextDifference();
		}

		private void rtfRight_PreviousDifference(object sender, EventArgs e)
		{
			PreviousDifference();
		}
	

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_CenterArrowsPic = new System.Windows.Forms.PictureBox();
			this.m_BottomLeftPanel = new System.Windows.Forms.Panel();
			this.m_DifferenceScrollBar = new DifferenceScrollBar();
			this.m_TextComparisonSearch = new TextComparisonSearch();
			this.m_RightText = new CollapsibleTextBox();
			this.m_LeftText = new CollapsibleTextBox();
			((System.ComponentModel.ISupportInitialize)(this.m_CenterArrowsPic)).BeginInit();
			this.SuspendLayout();
			// 
			// m_CenterArrowsPic
			// 
			this.m_CenterArrowsPic.BackColor = System.Drawing.SystemColors.Window;
			this.m_CenterArrowsPic.Location = new System.Drawing.Point(271, 0);
			this.m_CenterArrowsPic.Name = "m_CenterArrowsPic";
			this.m_CenterArrowsPic.Size = new System.Drawing.Size(64, 477);
			this.m_CenterArrowsPic.TabIndex = 5;
			this.m_CenterArrowsPic.TabStop = false;
			this.m_CenterArrowsPic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_CenterPicture_MouseMove);
			this.m_CenterArrowsPic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_CenterPicture_MouseDown);
			this.m_CenterArrowsPic.Paint += new System.Windows.Forms.PaintEventHandler(this.m_CenterPicture_Paint);
			// 
			// m_BottomLeftPanel
			// 
			this.m_BottomLeftPanel.Location = new System.Drawing.Point(1, 465);
			this.m_BottomLeftPanel.Name = "m_BottomLeftPanel";
			this.m_BottomLeftPanel.Size = new System.Drawing.Size(13, 14);
			this.m_BottomLeftPanel.TabIndex = 4;
			// 
			// m_DifferenceScrollBar
			// 
			this.m_DifferenceScrollBar.AllowCollapsing = true;
			this.m_DifferenceScrollBar.CollapsibleTextBox = null;
			this.m_DifferenceScrollBar.LargeChange = 0;
			this.m_DifferenceScrollBar.LineHeight = 13;
			this.m_DifferenceScrollBar.Location = new System.Drawing.Point(0, 0);
			this.m_DifferenceScrollBar.Name = "m_DifferenceScrollBar";
			this.m_DifferenceScrollBar.Size = new System.Drawing.Size(14, 459);
			this.m_DifferenceScrollBar.TabIndex = 3;
			this.m_DifferenceScrollBar.TabStop = false;
			this.m_DifferenceScrollBar.Value = 0;
			this.m_DifferenceScrollBar.VirtualCanvasHeight = 2147483647;
			this.m_DifferenceScrollBar.ValueChanged += new System.EventHandler(this.m_DifferenceScrollBar_ValueChanged);
			// 
			// m_TextComparisonSearch
			// 
			this.m_TextComparisonSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TextComparisonSearch.Location = new System.Drawing.Point(0, 488);
			this.m_TextComparisonSearch.Name = "m_TextComparisonSearch";
			this.m_TextComparisonSearch.Size = new System.Drawing.Size(615, 28);
			this.m_TextComparisonSearch.TabIndex = 2;
			this.m_TextComparisonSearch.Visible = false;
			this.m_TextComparisonSearch.SearchForPrevious += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_TextComparisonSearch_SearchForPrevious);
			this.m_TextComparisonSearch.SearchForNext += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SearchEventArgs>(this.m_TextComparisonSearch_SearchForNext);
			this.m_TextComparisonSearch.Close += new System.EventHandler(this.m_TextComparisonSearch_Close);
			// 
			// m_RightText
			// 
			this.m_RightText.BackColor = System.Drawing.SystemColors.Window;
			this.m_RightText.CaseSensitiveSearch = false;
			this.m_RightText.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.m_RightText.FindMenuItemChecked = false;
			this.m_RightText.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.m_RightText.LeftSide = false;
			this.m_RightText.Location = new System.Drawing.Point(341, 0);
			this.m_RightText.Name = "m_RightText";
			this.m_RightText.Size = new System.Drawing.Size(265, 476);
			this.m_RightText.TabIndex = 1;
			this.m_RightText.CaretPositionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs>(this.rtfRight_CaretPositionChanged);
			this.m_RightText.NextDifference += new System.EventHandler(this.rtfRight_NextDifference);
			this.m_RightText.RegionCollapsed += new System.EventHandler<ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.CollapsibleTextBox.RegionEventArgs>(this.rtfRight_RegionCollapsed);
			this.m_RightText.PreviousDifference += new System.EventHandler(this.rtfRight_PreviousDifference);
			this.m_RightText.HScrolled += new System.EventHandler(this.rtfRight_HScrolled);
			this.m_RightText.FindThisSide += new System.EventHandler(this.rtfRight_FindThisSide);
			this.m_RightText.RegionExpanded += new System.EventHandler<ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.CollapsibleTextBox.RegionEventArgs>(this.rtfRight_RegionExpanded);
			this.m_RightText.VScrolled += new System.EventHandler(this.rtfRight_VScrolled);
			this.m_RightText.SetupScrollBars += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SetupScrollBarsEventArgs>(this.rtfRight_SetupScrollBars);
			// 
			// m_LeftText
			// 
			this.m_LeftText.BackColor = System.Drawing.SystemColors.Window;
			this.m_LeftText.CaseSensitiveSearch = false;
			this.m_LeftText.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.m_LeftText.FindMenuItemChecked = false;
			this.m_LeftText.Font = new System.Drawing.Font("Lucida Console", 9.75F);
			this.m_LeftText.LeftSide = true;
			this.m_LeftText.Location = new System.Drawing.Point(14, 0);
			this.m_LeftText.Name = "m_LeftText";
			this.m_LeftText.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			this.m_LeftText.Size = new System.Drawing.Size(251, 476);
			this.m_LeftText.TabIndex = 0;
			this.m_LeftText.CaretPositionChanged += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.CaretPositionChangedEventArgs>(this.rtfLeft_CaretPositionChanged);
			this.m_LeftText.NextDifference += new System.EventHandler(this.rtfLeft_NextDifference);
			this.m_LeftText.RegionCollapsed += new System.EventHandler<ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.CollapsibleTextBox.RegionEventArgs>(this.rtfLeft_RegionCollapsed);
			this.m_LeftText.PreviousDifference += new System.EventHandler(this.rtfLeft_PreviousDifference);
			this.m_LeftText.HScrolled += new System.EventHandler(this.rtfLeft_HScrolled);
			this.m_LeftText.FindThisSide += new System.EventHandler(this.rtfLeft_FindThisSide);
			this.m_LeftText.RegionExpanded += new System.EventHandler<ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes.CollapsibleTextBox.RegionEventArgs>(this.rtfLeft_RegionExpanded);
			this.m_LeftText.VScrolled += new System.EventHandler(this.rtfLeft_VScrolled);
			this.m_LeftText.SetupScrollBars += new System.EventHandler<ZalriLio.Shared.Controls.TextBoxControls.SetupScrollBarsEventArgs>(this.rtfLeft_SetupScrollBars);
			// 
			// TextComparison
			// 
			this.Controls.Add(this.m_BottomLeftPanel);
			this.Controls.Add(this.m_DifferenceScrollBar);
			this.Controls.Add(this.m_TextComparisonSearch);
			this.Controls.Add(this.m_RightText);
			this.Controls.Add(this.m_LeftText);
			this.Controls.Add(this.m_CenterArrowsPic);
			this.Name = "TextComparison";
			this.Size = new System.Drawing.Size(615, 516);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.TextComparison_Layout);
			((System.ComponentModel.ISupportInitialize)(this.m_CenterArrowsPic)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container if one was created, then the base control and its
			// child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
