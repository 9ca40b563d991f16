/*
 * A read-only, virtual text view for Windows Forms. It holds no text of its own: it asks its owner
 * for the line count, each line's text and each line's formatting through events, then draws the
 * visible lines, a Win32 caret, the selection and a box around the current line. Scroll bar values
 * set the top line and the horizontal pixel offset. Scrolling, resizing and option changes re-run
 * CalculateLayout, which measures the line height and the width of nearby lines, derives the text
 * area, virtual size and view, and sets up the scroll bars. Caret moves from keys, mouse, timer
 * and search end in MoveToCharCommon or MoveToPointCommon, which clamp the target, update caret
 * and selection, scroll the caret into view and raise change events. Positions live in two spaces,
 * virtual document pixels and client pixels, and the four ScreenToVirtual and VirtualToScreen
 * helpers convert between them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using ZalriLio.SQL.Shared;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	public class ColoredTextBox : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The Win32 caret belongs to one window at a time, so it is created when focus arrives and
		/// destroyed when focus leaves; these imports cover that lifecycle and the caret's
		/// position.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);

		[DllImport("user32.dll")]
		private static extern bool SetCaretPos(int x, int y);

		[DllImport("user32.dll")]
		private static extern bool ShowCaret(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool HideCaret(IntPtr hWnd);

		[DllImport("user32.dll")]
		private static extern bool DestroyCaret();

		private System.ComponentModel.IContainer components;
		private Pen			caretPen = new Pen(System.Drawing.SystemBrushes.WindowText);
		private HScrollBar	hScrollBar1;
		private VScrollBar	vScrollBar1;
		private Panel		m_BottomCornerPanel;
		/// <summary>
		/// Pixels kept free to the left of the text area; the LeftMargin setter re-runs the layout.
		/// </summary>
		private int			m_nLeftMargin	=	0;
		private Timer		timer;
		/// <summary>
		/// Each CalculateLayout replaces this with the height the painter measures for the current
		/// font; the 18 only serves until then.
		/// </summary>
		private int			m_nLineHeight	=	18;
		private int			m_nTabWidth		=	4;
		private ContextMenu	contextMenu1;
		private MenuItem	menuItemCopy;
		private MenuItem	menuItemSelectAll;
		private MenuItem	menuItemFind;
		private IncrementalSearch m_IncrementalSearch;
		private GdiFormattedTextPainter m_Glyph;
		private bool		m_bCaseSensitiveSearch = false;
		/// <summary>
		/// Widest measured line plus one line height, in pixels; -1 until the first measurement,
		/// and the width cache treats a negative value as no result.
		/// </summary>
		private int			m_nMaxLineWidth = -1;
		private int			m_nMinimumWidth;
		private bool		m_bHighlightCurrentLine	=	true;
		/// <summary>
		/// Set when a left-button press starts a drag selection and cleared on release; mouse moves
		/// extend the selection only while it is set.
		/// </summary>
		private bool		m_bTimerMouseDown		=	false;
		/// <summary>
		/// Tracks whether ShowCaret has been called without a matching HideCaret. Win32 caret
		/// hiding is cumulative, so the two calls must stay paired.
		/// </summary>
		private bool		m_bCaretHidden			=	true;
		/// <summary>
		/// False while the caret is logically absent; ShowCaret then hides the Win32 caret even
		/// when the caret position is on screen.
		/// </summary>
		private bool		m_bCaretUIShown			=	true;
		/// <summary>
		/// Index of the first line shown, taken from the vertical scroll bar value.
		/// </summary>
		private int			nLineRectTopLineNumber;
		/// <summary>
		/// Top line plus the whole lines that fit the page; CalculateLayout lowers it to the last
		/// line index when the page runs past the end.
		/// </summary>
		private int			nLineRectBottomLineNumber;
		/// <summary>
		/// Horizontal scroll position in virtual pixels, taken from the horizontal scroll bar
		/// value.
		/// </summary>
		private int			nLineRectLeftOffset;
		/// <summary>
		/// Virtual x of the caret after the last horizontal move. Up, Down and paging aim for it,
		/// so the caret keeps its column across short lines.
		/// </summary>
		private int			nColRememberMoveToLineX;
		/// <summary>
		/// Line of the caret, or -1 after HideCaret; while it is -1, caret drawing and the
		/// current-line box are skipped.
		/// </summary>
		private int			m_nCaretLineIndex;
		private int			m_nCaretCharIndex;
		/// <summary>
		/// The selection runs from this start point to the end point. The end always follows the
		/// caret, and the start may come after the end when the user selected backwards.
		/// </summary>
		private int			m_nSelectionStartLine;
		private int			m_nSelectionStartCharIndex;
		private int			m_nSelectionEndLine;
		private int			m_nSelectionEndCharIndex;
		/// <summary>
		/// Holds four times the number of whole lines that fit the view; the width search window
		/// spans this many lines, centred on the top line.
		/// </summary>
		private int			m_nLinesPerHalfPage;
		/// <summary>
		/// Inclusive line range measured by the last width search; the result is reused while the
		/// visible lines stay inside it.
		/// </summary>
		private int			m_nWidthSearchFirstLine;
		private int			m_nWidthSearchLastLine;
		/// <summary>
		/// Line count at the last width search, and below it the lengths of the window's two end
		/// lines; a change in any of them forces a new measurement. -1 means no search has run or
		/// there were no lines.
		/// </summary>
		private int			m_nPreviousLineCount	=	-1;
		private int			m_nPreviousWidthSearchLineLength;
		private int			m_nPreviousIndexWidthSearchLastLine;
		/// <summary>
		/// Client-pixel rectangle where text is drawn: the client area minus the left margin, the
		/// visible scroll bars and the find bar.
		/// </summary>
		private Rectangle	rcVisible;
		/// <summary>
		/// Virtual-pixel rectangle of the part of the document now shown: the left offset and the
		/// top line times the line height, sized like rcVisible.
		/// </summary>
		private Rectangle	m_rcView;
		/// <summary>
		/// Document size in virtual pixels: the larger of the measured width and MinimumWidth, by
		/// the line count times the line height.
		/// </summary>
		private Size		m_VirtualSize;
		/// <summary>
		/// Caret top-left in virtual pixels; x is measured from the line text and y is the line
		/// index times the line height.
		/// </summary>
		private Point		m_CaretPositionDisplay;
		private System.Windows.Forms.ScrollBars m_ScrollBars  = System.Windows.Forms.ScrollBars.Both;

		public event EventHandler VScrolled;
		public event EventHandler HScrolled;
		public event EventHandler<SetupScrollBarsEventArgs> SetupScrollBars;
		public event EventHandler<CaretPositionChangedEventArgs> CaretPositionChanged;
		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

		/// <summary>
		/// Replaces the built-in copy. Handlers receive the selection with start before end and
		/// must put the text on the clipboard themselves.
		/// </summary>
		[Category("Virtual")]
		public event EventHandler<CopyEventArgs> CopyToClipboard;
		/// <summary>
		/// Supplies each line's text. A null Text means there is no such line; without a handler
		/// every line reads as a numbered placeholder.
		/// </summary>
		[Category("Virtual")]
		public event EventHandler<GetLineEventArgs> GetLine;
		/// <summary>
		/// Supplies the line count; without a handler LineCount reports 1000.
		/// </summary>
		[Category("Virtual")]
		public event EventHandler<GetLineCountEventArgs> GetLineCount;
		/// <summary>
		/// Supplies the formatter that draws a line, together with that line's selected range (-1
		/// to -1 when nothing is selected). Without a handler a default provider is built from the
		/// selection only.
		/// </summary>
		[Category("Virtual")]
		public event EventHandler<GetFormatEventArgs> GetFormat;

		/// <summary>
		/// Raised for each line in the repaint area before its text is drawn, so the owner can
		/// paint a background inside the given bounds.
		/// </summary>
		[Category("Appearance")]
		public event EventHandler<PaintLineEventArgs> PaintLine;

		/// <summary>
		/// Replaces the built-in search when the find bar asks for the next or previous match; the
		/// handler must set Found itself.
		/// </summary>
		[Category("Search")]
		public event EventHandler<SearchEventArgs> SearchForNext;
		[Category("Search")]
		public event EventHandler<SearchEventArgs> SearchForPrevious;
		[Category("Search")]
		public event EventHandler	SearchClosed;
		/// <summary>
		/// Raised before the find bar opens; a handler may cancel it, and otherwise the bar opens
		/// with the event's FindString.
		/// </summary>
		[Category("Search")]
		public event EventHandler<FindEventArgs> FindOpen;
		[Category("Search")]
		public event EventHandler SearchOpened;

		[Category("Appearance"), Localizable(true),
		DefaultValue(4), Description("Set the Tab width")]
		public int TabWidth
		{
			get
			{
				return m_nTabWidth;
			}
			set
			{
				m_nTabWidth = value;
			}
		}

		[Category("Appearance"), Localizable(true),
		DefaultValue(0), Description("Set minimum line width")]
		public int MinimumWidth
		{
			get { return m_nMinimumWidth; }
			set
			{
				// The layout is re-run only when the new minimum is larger than both the old
				// minimum and the measured width, since only then can the virtual width grow.
				// Example: with a measured width of 500 and an old minimum of 0, a new value of
				// 800 recalculates and a value of 300 is only stored.
				bool update = false;
				if (value > Math.Max(m_nMinimumWidth, m_nMaxLineWidth))
					update = true;
				m_nMinimumWidth = value;
				if (update)
					CalculateLayout();
			}
		}

		[Category("Appearance"), Localizable(true),
		DefaultValue(System.Windows.Forms.ScrollBars.Both), Description("Show the scrollbars")]
		public System.Windows.Forms.ScrollBars ScrollBars
		{
			get { return m_ScrollBars; }
			set
			{
				m_ScrollBars = value;
				// The corner panel fills the square between the two bars, so it is shown only with
				// Both.
				switch (m_ScrollBars)
				{
					case System.Windows.Forms.ScrollBars.None:
						m_BottomCornerPanel.Visible = false;
						vScrollBar1.Visible = false;
						hScrollBar1.Visible = false;
						break;
					case System.Windows.Forms.ScrollBars.Horizontal:
						m_BottomCornerPanel.Visible = false;
						vScrollBar1.Visible = false;
						hScrollBar1.Visible = true;
						break;
					case System.Windows.Forms.ScrollBars.Vertical:
						m_BottomCornerPanel.Visible = false;
						vScrollBar1.Visible = true;
						hScrollBar1.Visible = false;
						break;
					case System.Windows.Forms.ScrollBars.Both:
						m_BottomCornerPanel.Visible = true;
						vScrollBar1.Visible = true;
						hScrollBar1.Visible = true;
						break;
				}

				// The text area and the bar positions depend on which bars show, so every change
				// is followed by layout, bar placement and a repaint.
				CalculateLayout();
				LayoutFindPanel();
				Invalidate();
			}
		}

		[Category("Appearance"), Localizable(true), DefaultValue(true),
		Description("Highlight the current line")]
		public bool HighlightCurrentLine
		{
			get
			{
				return m_bHighlightCurrentLine;
			}
			set
			{
				m_bHighlightCurrentLine	=	value;
				// Only the caret line looks different under this flag, so only that line is
				// repainted.
				InvalidateLines(m_nCaretLineIndex, m_nCaretLineIndex);
			}
		}

		/// <summary>The tick on the Find menu item (the find bar is open).</summary>
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool FindMenuItemChecked
		{
			get { return menuItemFind.Checked; }
			set { menuItemFind.Checked = value; }
		}

		/// <summary>The fill of the current line; Color.Empty leaves it unfilled.</summary>
		public Color HighlightColor { get; set; } = Color.Empty;

		/// <summary>The outline of the current line.</summary>
		public Color HighlightBorderColor { get; set; } = SystemColors.WindowText;

		/// <summary>Outline the current line solid even when the box has no focus.</summary>
		public bool HighlightWithoutFocus { get; set; }

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public bool IsFindVisible
		{
			get
			{
				return m_IncrementalSearch.Visible;
			}
			set	
			{
				m_IncrementalSearch.Visible = value;
			}
		}

		public int TopLine
		{
			get
			{
				return nLineRectTopLineNumber;
			}
		}

		public int BottomLine
		{
			get
			{
				return nLineRectBottomLineNumber;
			}
		}

		public int LeftOffset
		{
			get
			{
				return nLineRectLeftOffset;
			}
		}

		public int SelectionStartLine
		{
			get
			{
				return m_nSelectionStartLine;
			}
		}

		public int SelectionStartCharIndex
		{
			get
			{
				return m_nSelectionStartCharIndex;
			}
		}

		public int SelectionEndLine
		{
			get
			{
				return m_nSelectionEndLine;
			}
		}

		public int SelectionEndCharIndex
		{
			get
			{
				return m_nSelectionEndCharIndex;
			}
		}

		public int CaretLineIndex
		{
			get
			{
				return m_nCaretLineIndex;
			}
		}

		public int CaretCharIndex
		{
			get
			{
				return m_nCaretCharIndex;
			}
		}

		public int LineHeight
		{
			get
			{
				return m_nLineHeight;
			}
		}

		/// <summary>
		/// Counts whole lines only: a 100-pixel view with 18-pixel lines gives 5, and a partial
		/// line at the bottom is not counted.
		/// </summary>
		public int NumberOfLinesOnPage
		{
			get
			{
				return rcVisible.Height / LineHeight;
			}
		}

		public bool IsSelection
		{
			get
			{
				// A caret with no selection has start equal to end, so any difference in line or
				// character index means text is selected.
				return  m_nSelectionStartLine != m_nSelectionEndLine ||
						!(m_nSelectionStartCharIndex == m_nSelectionEndCharIndex);
			}
		}

		public int MaxLineWidth
		{
			get
			{
				return m_nMaxLineWidth;
			}
		}

		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public int FindHeight
		{
			get
			{
				if (m_IncrementalSearch.Visible)
				{
					return m_IncrementalSearch.Height;
				}
				return 0;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Creates the caret on focus and repaints the caret line, whose box changes from
			// dashed to solid when the control is focused.
			AllowCaretDraw();
			InvalidateLines(m_nCaretLineIndex, m_nCaretLineIndex);
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			// Destroys the caret and repaints the caret line, so its box goes back to dashed
			// unless HighlightWithoutFocus is set.
			SuppressCaretDraw();
			InvalidateLines(m_nCaretLineIndex, m_nCaretLineIndex);
			base.OnLostFocus (e);
		}

		void AllowCaretDraw()
		{
			// A caret 1 pixel wide and one line tall; the null bitmap gives a solid caret.
			CreateCaret(Handle, new System.IntPtr(0), 1, LineHeight);
			ShowCaret();
		}

		void SuppressCaretDraw()
		{
			// Hides the caret only if it is shown, so the cumulative hide count is back to zero
			// before the caret is destroyed.
			if (!m_bCaretHidden)
			{
				HideCaret(Handle);
				m_bCaretHidden = true;
			}
			DestroyCaret();
		}

		void ShowCaret()
		{
			// Only a focused control owns the Win32 caret, so nothing happens otherwise.
			if (this.Focused)
			{
				// The caret position is stored in virtual pixels and must be converted to client
				// pixels for SetCaretPos and for the visibility test.
				int screenX = VirtualToScreenX(m_CaretPositionDisplay.X);
				int screenY = VirtualToScreenY(m_CaretPositionDisplay.Y);
				// A caret that is scrolled out of the text area, or logically absent, is hidden
				// rather than drawn over the scroll bars or the margin.
				if (m_bCaretUIShown && rcVisible.Contains(screenX, screenY))
				{
					if (m_bCaretHidden)
					{
						ShowCaret(Handle);
						m_bCaretHidden = false;
					}
			
					bool success = SetCaretPos(screenX, screenY);
					if (!success)
					{
						// If positioning fails, recreate the caret and try again
						CreateCaret(Handle, new System.IntPtr(0), 1, LineHeight);
						ShowCaret(Handle);
						SetCaretPos(screenX, screenY);
					}
				}
				else
				{
					if (!m_bCaretHidden)
					{
						m_bCaretHidden = true;
						HideCaret(Handle);
					}
				}
			}
		}

		void ShowCaretUI()
		{
			// Turns the logical caret on, then lets ShowCaret make the Win32 caret match; nothing
			// happens when the state already matches. HideCaretUI below does the reverse.
			if (!m_bCaretUIShown)
			{
				m_bCaretUIShown = true;
				ShowCaret();
			}
		}

		void HideCaretUI()
		{
			if (m_bCaretUIShown)
			{
				m_bCaretUIShown = false;
				ShowCaret();
			}
		}

		protected int LeftMargin
		{
			get
			{
				return m_nLeftMargin;
			}
			set
			{
				// Changing the margin moves the text area, so the layout must be recomputed.
				m_nLeftMargin = value;
				CalculateLayout();
			}
		}

		public ColoredTextBox()
		{
			// The painter is created before anything that can run CalculateLayout, which measures
			// the line height and the line widths through it.
			m_Glyph = new GdiFormattedTextPainter(Font);
			InitializeComponent();

			m_IncrementalSearch.BackColor = System.Drawing.SystemColors.Control;
			m_IncrementalSearch.Cursor = System.Windows.Forms.Cursors.Arrow;
			caretPen.DashStyle = DashStyle.Dash;

			// Selectable lets the control take focus. Double buffering, all painting in WM_PAINT
			// and user paint leave OnPaint to draw everything without flicker, and ResizeRedraw
			// repaints on every resize.
			SetStyle(ControlStyles.Selectable, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			// First measurement; reading Handle inside CalculateLayout creates the window handle
			// if it does not exist yet.
			CalculateLayout();
		}

		public virtual int LineCount
		{
			get
			{
				// The handler is asked on every read, so the count can change between reads and
				// each use sees the current value.
				if (GetLineCount != null)
				{
					GetLineCountEventArgs e	=	new GetLineCountEventArgs();
					GetLineCount(this, e);

					return e.LineCount;
				}
				return 1000;
			}
		}

		public bool CaseSensitiveSearch
		{
			get
			{
				return m_bCaseSensitiveSearch;
			}
			set
			{
				m_bCaseSensitiveSearch = value;
			}
		}

		protected virtual string GetLineText(int lineIndex)
		{
			// All line text is read through here; callers treat a null result as no such line.
			if (GetLine != null)
			{
				GetLineEventArgs e	=	new GetLineEventArgs(lineIndex);
				GetLine(this, e);

				return e.Text;
			}
			return string.Format("Line {0}", lineIndex);
		}

		protected virtual int GetLineLength(int lineIndex)
		{
			string text	=	GetLineText(lineIndex);

			// -1 when there is no such line
			if (text == null)
				return -1;

			return text.Length;
		}

		protected virtual ICharacterFormatProvider GetFormatProvider
		(
			int lineIndex,
			int selectionStart,
			int selectionEnd
		)
		{
			// A formatter is requested for each line on every paint; the selection bounds let it
			// draw the selected range.
			if (GetFormat != null)
			{
				GetFormatEventArgs e =
					new GetFormatEventArgs(lineIndex,
											selectionStart,
											selectionEnd);

				GetFormat(this, e);

				return e.FormatProvider;
			}

			return new DefaultCharacterFormatProvider(selectionStart, selectionEnd);
		}

		public void SelectAll()
		{
			OnSelectAll(EventArgs.Empty);
		}

		protected virtual void OnSelectAll(EventArgs e)
		{
			// Sets the selection fields directly instead of moving the caret, so the caret stays
			// where it is and no SelectionChanged event is raised. With no lines the start is
			// reset, the end is left as it was and nothing is repainted.
			m_nSelectionStartCharIndex	=	0;
			m_nSelectionStartLine		=	0;

			if (LineCount > 0)
			{
				// A null last line counts as empty, so the selection then ends at column 0 of that
				// line.
				string lastLineOfText	=	GetLineText(LineCount - 1);
				int characterCountLastLine;

				if (lastLineOfText == null)
					characterCountLastLine	=	0;
				else
					characterCountLastLine	=	lastLineOfText.Length;

				m_nSelectionEndLine			=	LineCount - 1;
				m_nSelectionEndCharIndex	=	characterCountLastLine;

				Invalidate();
			}
		}

		public void Copy()
		{
			if (IsSelection)
			{
				// Copy always hands over a range with start before end; a selection made upwards
				// is swapped. Example: start (4,1) and end (2,3) are passed as (2,3) to (4,1).
				if (m_nSelectionStartLine < m_nSelectionEndLine ||
					(m_nSelectionStartLine == m_nSelectionEndLine &&
					m_nSelectionStartCharIndex < m_nSelectionEndCharIndex))
				{
					OnCopy(new CopyEventArgs(m_nSelectionStartLine,
											 m_nSelectionStartCharIndex,
											 m_nSelectionEndLine,
											 m_nSelectionEndCharIndex));
				}
				else
				{
					OnCopy(new CopyEventArgs(m_nSelectionEndLine,
											 m_nSelectionEndCharIndex,
											 m_nSelectionStartLine,
											 m_nSelectionStartCharIndex));
				}
			}
		}

		protected virtual void OnCopy(CopyEventArgs e)
		{
			// An owner handler takes over completely; the built-in path below runs only without
			// one.
			if (CopyToClipboard != null)
			{
				CopyToClipboard(this, e);

			}
			else
			{
				System.Text.StringBuilder builder	=	new System.Text.StringBuilder();
	
				// Add each line of the selection to the string
				for (int i = e.StartLine; i <= e.EndLine; ++i)
				{
					string text	=	GetLineText(i);
		
					if (text == null)
						text	=	string.Empty;

					if (i == e.StartLine && i == e.EndLine)
						builder.Append(text.Substring(e.StartCharIndex,
														e.EndCharIndex - e.StartCharIndex));
					else if (i == e.StartLine)
						builder.Append(text.Substring(e.StartCharIndex));
					else if (i == e.EndLine)
						builder.Append(text.Substring(0, e.EndCharIndex));
					else	
						builder.Append(text);
						
					// Lines are joined by CRLF, with none after the last line.
					if (i != e.EndLine)
						builder.Append("\r\n");
				}
				string selection =  builder.ToString();

				try
				{
					// Passing true keeps the data on the clipboard after the application exits. If
					// another process holds the clipboard, ExternalException is raised and
					// reported in a warning box.
					System.Windows.Forms.Clipboard.SetDataObject(selection, true);
				}
				catch(System.Runtime.InteropServices.ExternalException err)
				{
					MessageBox.Show(
						string.Format(Resources.Get("ERR_COPY_FAILED"), err.Message),
						Resources.Get("ERR_COPY_FAILED_TITLE"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}
			}
		}

		public void Find()
		{
			// Seeds the find bar with the selected text. Only the part on the first line of the
			// selection is used, because FindString matches within one line at a time.
			string findStr	=	string.Empty;

			if (IsSelection)
			{
				string text;
				int selectionStartCharIndex;
				int selectionEndCharIndex;

				// Orders the two ends so that the text and the indices come from whichever end is
				// earlier.
				if (m_nSelectionStartLine < m_nSelectionEndLine ||
					(m_nSelectionStartLine == m_nSelectionEndLine &&
					m_nSelectionStartCharIndex < m_nSelectionEndCharIndex))
				{
					text							=	GetLineText(m_nSelectionStartLine);
					selectionStartCharIndex			=	m_nSelectionStartCharIndex;
					selectionEndCharIndex			=	m_nSelectionEndCharIndex;
				}
				else
				{
					text							=	GetLineText(m_nSelectionEndLine);
					selectionStartCharIndex			=	m_nSelectionEndCharIndex;
					selectionEndCharIndex			=	m_nSelectionStartCharIndex;
				}

				if (text != null)
				{
					// A multi-line selection contributes its first line, from the start index to
					// the end of that line.
					if (m_nSelectionStartLine != m_nSelectionEndLine)
					{
						findStr	=	text.Substring(selectionStartCharIndex);
					}
					else
					{	// Only get the characters within the first line	
						findStr	=	text.Substring(selectionStartCharIndex,
													selectionEndCharIndex - selectionStartCharIndex
												  );
					}
				}
			}

			OnFind(new FindEventArgs(findStr));
		}

		protected virtual void OnFind(FindEventArgs e)
		{
			// Handlers see the seed string first and may cancel before the bar opens.
			if (FindOpen != null)
			{
				FindOpen(this, e);
			}
			if (e.Cancel)
				return;

			// An empty seed opens the bar with no text filled in.
			if (e.FindString == string.Empty)
			{
				m_IncrementalSearch.ShowInteractiveSearch();
			}
			else
			{
				m_IncrementalSearch.ShowInteractiveSearch(e.FindString);
			}
            
            // The bar takes height at the bottom, so the bars and the text area are laid out again
            // after it shows.
            LayoutFindPanel();
			CalculateLayout();

			if (SearchOpened != null)
			{
				this.SearchOpened(this, new EventArgs());
			}
		}

		public virtual bool FindString(string searchString, bool findNext, bool matchCase)
		{
			string lookFor;

			// A case-insensitive search lowers both the search string and each line before
			// comparing them.
			if (matchCase == true)
				lookFor		=	searchString;
			else
				lookFor		=	searchString.ToLower();

			int direction;

			if (findNext == true)
				direction	=	1;
			else
				direction	=	-1;

			// The search starts on the caret line: forward from the caret index, or backward from
			// just before the previous match. It then moves one line at a time in the chosen
			// direction until a match or the end of the lines.
			int line		=	m_nCaretLineIndex;

			while (line < LineCount && line >= 0)
			{
				string text	=	GetLineText(line);
	
				if (text != null)
				{
					if (matchCase == false)
						text	=	text.ToLower();

					int startIndex	=	0;

					// Only the caret line starts mid-line. Because a match leaves the caret at its
					// end, a forward search continues after that match.
					if (m_nCaretLineIndex == line)
						startIndex	=	m_nCaretCharIndex;

					int charIndex;

					if (direction > 0)
						charIndex	=	text.IndexOf(lookFor, startIndex);
					else if (m_nCaretLineIndex == line)
					{
						// Searching backward on the caret line starts before the match the caret
						// now ends, so the same text is not found again. Example: "ab" found at 3
						// leaves the caret at 5, and the search restarts at index 2. A caret index
						// of length or less finds nothing on this line.
						if (startIndex >= lookFor.Length + 1)
							charIndex	=	text.LastIndexOf(lookFor, startIndex - lookFor.Length - 1);
						else
							charIndex	=	-1;
					}
					else
						charIndex	=	text.LastIndexOf(lookFor);

					if (charIndex >= 0)
					{
						// Selects the match: the caret goes to its start without extending the
						// selection, then to its end with extension. The first call also scrolls
						// the match into view.
						MoveCaretPosition(line, charIndex, false, true);
						MoveToChar(charIndex + lookFor.Length, true, false);

						return true;
					}
				}

				line	+=	direction;
			}

			return false;
		}

		public void ResetCaret()
		{
			MoveCaretPosition(0, 0, false, true);
			ScrollToLeftOffset(0);
			ScrollToLine(0);
		}

		public void HideCaret()
		{
			// Marks the caret as absent with line -1 and collapses the selection to the origin.
			// Drawing skips the caret and the current-line box while the line is -1.
			m_nCaretLineIndex				=	-1;
			m_nCaretCharIndex				=	0;
			m_nSelectionStartLine			=	0;
			m_nSelectionStartCharIndex		=	0;
			m_nSelectionEndLine				=	0;
			m_nSelectionEndCharIndex		=	0;

			HideCaretUI();
		}

		public void MoveCaretPosition(int lineIndex, int charIndex, bool extendSelection, bool scrollToCaret)
		{
			// Clamps both the line and the character through FixCaretPosition, then stores the new
			// x as the column for later vertical moves.
			int lineNumberFixed;
			int charIndexFixed;
            FixCaretPosition(lineIndex, charIndex, out lineNumberFixed, out charIndexFixed);

            MoveToCharCommon(lineNumberFixed, charIndexFixed, extendSelection, scrollToCaret);
			nColRememberMoveToLineX	=	m_CaretPositionDisplay.X;
		}

		public void MoveToChar(int charIndex, bool extendSelection, bool scrollToCaret)
		{
			// Like MoveCaretPosition but keeps the caret's line; an index past the line end is
			// clamped to the line's length.
			int lineNumberFixed;
			int charIndexFixed;
            FixCaretPosition(m_nCaretLineIndex, charIndex, out lineNumberFixed, out charIndexFixed);

            MoveToCharCommon(lineNumberFixed, charIndexFixed, extendSelection, scrollToCaret);
			nColRememberMoveToLineX	=	m_CaretPositionDisplay.X;
		}

		public void MoveToLine(int lineNumber, bool extendSelection, bool scrollToCaret)
		{
			// Vertical moves hit-test the remembered pixel column rather than a character index,
			// so the caret stays visually aligned in proportional text. The column is not updated
			// here, so passing through a short line does not lose it.
			int lineNumberFixed;
			int charIndexFixed;
            FixCaretPosition(lineNumber, 0, out lineNumberFixed, out charIndexFixed);

            MoveToPointCommon(lineNumberFixed, VirtualToScreenX(nColRememberMoveToLineX), extendSelection, scrollToCaret);
		}

		public void MoveToPoint(int x, int y, bool extendSelection, bool scrollToCaret)
		{
			int yAdjusted	=	ScreenToVirtualY(y);

			if (yAdjusted < 0)
				yAdjusted	=	0;

			if (m_nLineHeight > 0)			// just a safer divide by zero check
			{
				int lineIndex	=	yAdjusted / m_nLineHeight;

				if (lineIndex >= LineCount)
					lineIndex	=	LineCount - 1;

				MoveToPointCommon(lineIndex, x, extendSelection, scrollToCaret);
				nColRememberMoveToLineX	=	m_CaretPositionDisplay.X;
			}
		}

		private void MoveToPointCommon( int lineNumber, int x, bool extendSelection, bool scrollToCaret)
		{
			// x arrives in client pixels and is converted to virtual pixels. The painter turns it
			// into a character index and an x, which becomes the caret's display position.
			int xAdjusted	=	ScreenToVirtualX(x);
			int lineNumberFixed			=	FixLineIndex(lineNumber);

			string text				=	GetLineText(lineNumberFixed);

			if (xAdjusted < 0)
				xAdjusted	=	0;

			if (text != null)
			{
				int x2;
				int charIndex;
				// Measuring needs a GDI device context, and the HDC must be released before the
				// Graphics object is used again or disposed, hence the finally.
				using (Graphics g = Graphics.FromHwnd((IntPtr)Handle))
				{
					IntPtr hdc = IntPtr.Zero;
					try
					{
						hdc		=	g.GetHdc();
						m_Glyph.MeasureTextStringAtPosition(hdc, text, xAdjusted, out x2, out charIndex);

					}
					finally
					{
						g.ReleaseHdc(hdc);
					}
				}

				ShowCaretUI();

				int oldCaretLineIndex		=	m_nCaretLineIndex;
				int oldCaretCharIndex		=	m_nCaretCharIndex;

				m_nCaretLineIndex		=	lineNumberFixed;
				m_nCaretCharIndex		=	charIndex;
				m_CaretPositionDisplay	=	new Point(x2, m_nCaretLineIndex * LineHeight);

				// Scrolls before the selection is updated and passes true, so horizontal scrolling
				// is minimal: during a drag the view creeps with the pointer instead of jumping.
				if (scrollToCaret == true)
					ScrollCaretIntoView(true);
	
				UpdateSelection(extendSelection);
				ShowCaret();

				// The event fires only on an actual move, so clicking the caret's own position
				// raises nothing.
				if (m_nCaretLineIndex != oldCaretLineIndex || m_nCaretCharIndex != oldCaretCharIndex)
				{
						OnCaretPositionChanged(new CaretPositionChangedEventArgs(	m_nCaretLineIndex,
																					m_nCaretCharIndex,
																					oldCaretLineIndex,
																					oldCaretCharIndex));
				}
			}
		}

		private void MoveToCharCommon( int lineNumber, int charIndex, bool extendSelection, bool scrollToCaret)
		{
			string text					=	GetLineText(lineNumber);
			int oldCaretLineIndex		=	m_nCaretLineIndex;
			int oldCaretCharIndex		=	m_nCaretCharIndex;

			// A missing line, or an index past the line's end, hides the caret instead of moving
			// it.
			if (text != null && charIndex <= text.Length)
			{
				ShowCaretUI();

				m_nCaretLineIndex				=	lineNumber;
				m_nCaretCharIndex				=	charIndex;
				// The selection is updated before the display x is measured, and scrolling comes
				// last because it needs that x.
				UpdateSelection(extendSelection);
				RecalculateCaretPositionDisplay();

				// Passing false makes horizontal scrolling jump, so the caret lands a quarter or
				// three quarters of the way into the view.
				if (scrollToCaret == true)
					ScrollCaretIntoView(false);

				if (m_nCaretLineIndex != oldCaretLineIndex || m_nCaretCharIndex != oldCaretCharIndex)
				{
						OnCaretPositionChanged(new CaretPositionChangedEventArgs(	m_nCaretLineIndex,
																					m_nCaretCharIndex,
																					oldCaretLineIndex,
																					oldCaretCharIndex));
				}
			}
			else
			{
				HideCaret();
			}
		}

		private void RecalculateCaretPositionDisplay()
		{
            // get the line number and character index from the internal state
			string text	=	GetLineText(m_nCaretLineIndex);

			// Measures the text up to the caret index to get the caret's virtual x, then
			// repositions the Win32 caret.
			if (text != null && m_nCaretCharIndex <= text.Length)
			{
				using (Graphics g = Graphics.FromHwnd((IntPtr)Handle))
				{
					IntPtr hdc = IntPtr.Zero;
					try
					{
						// Calculate the x display location based on the actual line contents
						hdc				=	g.GetHdc();
						int x			=	m_Glyph.MeasureTextStringToCharIndex(hdc, text, m_nCaretCharIndex);

						m_CaretPositionDisplay	=	new Point(x, m_nCaretLineIndex * LineHeight);
					}
					finally
					{
						g.ReleaseHdc(hdc);
					}
				}
				ShowCaret();
			}
		}

		private void UpdateSelection(bool extendSelection)
		{
			int oldSelectionStartLine	=	m_nSelectionStartLine;
			int oldSelectionStartChar	=	m_nSelectionStartCharIndex;
			int oldSelectionEndLine		=	m_nSelectionEndLine;
			int oldSelectionEndChar		=	m_nSelectionEndCharIndex;
				
			// The end point always follows the caret; the start follows it only when not
			// extending, which collapses any selection.
			m_nSelectionEndCharIndex		=	m_nCaretCharIndex;
			m_nSelectionEndLine				=	m_nCaretLineIndex;

			if (extendSelection == false)
			{
				m_nSelectionStartCharIndex	=	m_nSelectionEndCharIndex;
				m_nSelectionStartLine		=	m_nSelectionEndLine;
			}

			// Repaints and notifies only if some end moved.
			if (oldSelectionStartLine != m_nSelectionStartLine ||
				oldSelectionStartChar != m_nSelectionStartCharIndex ||
				oldSelectionEndLine   != m_nSelectionEndLine ||
				oldSelectionEndChar   != m_nSelectionEndCharIndex )
			{
				// could be just selection extended, or new selection, or new selection same as last selection
				// need to check for this case as it is quite common - e.g. select all
				if ( (m_nSelectionEndLine   != oldSelectionStartLine ||
					  m_nSelectionEndCharIndex   != oldSelectionStartChar ||
					  oldSelectionEndLine != m_nSelectionStartLine ||
					  oldSelectionEndChar != m_nSelectionStartCharIndex)
					)
				{
					// Reached unless the new selection is the old one with its ends swapped, which
					// covers the same text.
					int firstLine;

					firstLine	=	Math.Min(Math.Min(oldSelectionStartLine, oldSelectionEndLine),
											Math.Min( m_nSelectionStartLine,  m_nSelectionEndLine));
					int lastLine	=	Math.Max(Math.Max(oldSelectionStartLine, oldSelectionEndLine),
											Math.Max( m_nSelectionStartLine,  m_nSelectionEndLine)) + 1;

					InvalidateLines(firstLine, lastLine);
					OnSelectionChanged(new SelectionChangedEventArgs(
													oldSelectionStartLine,
													oldSelectionStartChar,
													oldSelectionEndLine,
													oldSelectionEndChar,
													m_nSelectionStartLine,
													m_nSelectionStartCharIndex,
													m_nSelectionEndLine,
													m_nSelectionEndCharIndex
												   ));
				}
			}
		}

		private void FixCaretPosition
		(
			int input_lineNumber,
			int input_charIndex,
			out int output_lineNumber,
			out int output_charIndex)
		{
            // The line is fixed first, because the character index is then fitted to that line's
            // text.
            output_lineNumber	=	FixLineIndex(input_lineNumber);
		    output_charIndex	=	FixAverageCharIndex(output_lineNumber, input_charIndex);
		}

		private int FixLineIndex(int input_lineNumber)
		{
    		// Clamps to 0 through LineCount-1, then, if that line has no text, searches for a line
    		// that has. With LineCount 0 the clamp gives -1.
    		int lineIndex	=	input_lineNumber;

            if (lineIndex < 0)
                lineIndex = 0;
            if (lineIndex >= LineCount)
                lineIndex = LineCount - 1;

            string text	=	GetLineText(lineIndex);
			if (text == null)
			{
				bool increment	=	m_nCaretLineIndex < lineIndex;
				bool canReverse	=	true;
				int originalLine;

                // Search away from the caret for a line that has text,
                // turning back once if the end of the lines is reached.
				originalLine	=	lineIndex;
				while (lineIndex >= 0 && lineIndex < LineCount)
				{
					text	=	GetLineText(lineIndex);
					if (text != null)
						break;

    				if (!increment && lineIndex <= 0)
    				{
    				    if (!canReverse)
    				        break;
    				    lineIndex	=	originalLine;
    				    increment	=	true;
    				    canReverse	=	false;
    				}
    				else if (increment && lineIndex >= LineCount - 1)
    				{
    				    if (!canReverse)
    				        break;
    				    lineIndex	=	originalLine;
    				    increment	=	false;
    				    canReverse	=	false;
    				}

                    if (increment)
                        ++lineIndex;
                    else
                        --lineIndex;
				}
			}

			// If no line with text is found, the unclamped request is returned; callers then get
			// null text and either hide the caret or do nothing.
			if (text == null)
				return input_lineNumber;
			
		    return lineIndex;
		}

		private int FixAverageCharIndex(int lineNumber, int charIndex)
		{
            // Move the character index onto the start of a text element
			string text				=	GetLineText(lineNumber);
			// Moves the index forward to the first text-element boundary at or after it, so the
			// caret never splits a surrogate pair or a base character from its combining marks.
			// Example: if the first element spans indices 0 and 1, index 1 becomes 2. An index
			// past the last element, such as int.MaxValue, becomes the line length.
			if (text != null)
			{
				TextElementEnumerator i = StringInfo.GetTextElementEnumerator(text);
				int index				=	-1;
				bool foundIt			=	false;
				while (i.MoveNext())
				{
					index		=	i.ElementIndex;
					if (i.ElementIndex >= charIndex)
					{
						foundIt	=	true;
						break;
					}
				}
				if (!foundIt)
					index		=	text.Length;

				return index;
			}
			return charIndex;
		}

		protected void OnCaretPositionChanged(CaretPositionChangedEventArgs e)
		{
			if (CaretPositionChanged != null)
				CaretPositionChanged(this, e);
		}

		protected void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			if (SelectionChanged != null)
				SelectionChanged(this, e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// Clears the active child control, so focus handling goes back to the control itself.
			if (ActiveControl != null)
				ActiveControl	=	null;

			// Worked out here from the full client height, and again inside CalculateLayout from
			// the text area's height.
			m_nLinesPerHalfPage	=	ClientRectangle.Height / LineHeight * 4;
			CalculateLayout();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			// Only places the find bar and the scroll bars; the text area itself is worked out in
			// CalculateLayout.
			LayoutFindPanel();
		}


		public void CalculateLayout()
		{
			using(Graphics g	=	Graphics.FromHwnd((IntPtr)Handle))
			{
				IntPtr hdc	=	IntPtr.Zero;
				try
				{
					hdc			=	g.GetHdc();
					// The line height comes from the painter's current font, measured on a real
					// device context.
					m_nLineHeight	=	m_Glyph.CalculateLineHeightFromHDC(hdc);
				}
				finally
				{
					if (hdc != IntPtr.Zero)
						g.ReleaseHdc(hdc);
				}
			}

			// The text area gives up the vertical bar's width and the horizontal bar's height when
			// they show, and the find bar's height when it is visible.
			int hmargin	=	0;
			int vmargin =	0;
			if (m_ScrollBars == System.Windows.Forms.ScrollBars.Vertical)
				hmargin	=	vScrollBar1.Width;
			else if (m_ScrollBars == System.Windows.Forms.ScrollBars.Horizontal)
				vmargin		=	hScrollBar1.Height;
			else if (m_ScrollBars == System.Windows.Forms.ScrollBars.Both)
			{
				hmargin		=	vScrollBar1.Width;
				vmargin		=	hScrollBar1.Height;
			}
			
			int findHeight	=	0;
			if (m_IncrementalSearch.Visible)
				findHeight		=	m_IncrementalSearch.Height;
 
			rcVisible		=	new Rectangle(	ClientRectangle.Left + LeftMargin,
												ClientRectangle.Top,
												ClientRectangle.Width - hmargin - LeftMargin,
												ClientRectangle.Height - vmargin - findHeight);

			
			m_nLinesPerHalfPage	=	rcVisible.Height / LineHeight * 4;

			// The bottom line must be set before the width search, which checks whether the
			// visible lines lie inside its cached range.
			nLineRectBottomLineNumber					=	nLineRectTopLineNumber + NumberOfLinesOnPage;
			m_nMaxLineWidth				=	CalculateRequiredWidthOfControl_IterateAllLines();

			// The virtual height is one line height per line; the width is the larger of the
			// measured lines and MinimumWidth.
			m_VirtualSize	=	new Size(Math.Max(m_nMaxLineWidth, m_nMinimumWidth), LineCount * m_nLineHeight);
			m_rcView		=	new Rectangle(nLineRectLeftOffset,
											nLineRectTopLineNumber * m_nLineHeight,
											rcVisible.Width,
											rcVisible.Height);

			// A caret on a line that has vanished, or that has become shorter than the caret
			// index, is hidden; otherwise it is repositioned for the new view.
			if (m_nCaretLineIndex >= 0 && m_nCaretCharIndex >= 0)
			{
				// make sure the caret is off the screen if it was
				// on a line which no longer exists (by deleting)
				string text = GetLineText(m_nCaretLineIndex);

				if (text == null)
					HideCaret();
				else if (m_nCaretCharIndex > text.Length)
					HideCaret();
				else
					ShowCaret();
			}

			// The scroll bar ranges need the view and the virtual size computed above.
			UpdateScrollBars();

            // If the visible page runs past the last line, scroll up so that
            // the last page of lines fills the view.
			if (nLineRectBottomLineNumber > LineCount - 1 && LineCount > 0)
			{
				if (nLineRectTopLineNumber != 0 && NumberOfLinesOnPage >= 1)
				{
					int newTopLine	=	LineCount - 1 - (NumberOfLinesOnPage - 1);
					if (newTopLine < 0)
						newTopLine	=	0;
					vScrollBar1.Value	=	newTopLine;
				}
				// Keeps the bottom line a valid index for painting and for the width search.
				nLineRectBottomLineNumber	=	LineCount - 1;
			}
		}

		/// <summary>
		/// Measures the widest line within about a page either side of the visible lines,
		/// reusing the last result while the visible lines stay in that range and the lines are unchanged.
		/// </summary>
		private int CalculateRequiredWidthOfControl_IterateAllLines()
		{
			// no line so no width
			if (LineCount == 0)
			{
				m_nPreviousLineCount	=	-1;
				return 0;
			}

			// are we still inside the bounds of the region that was already analysed
			bool newRegion		=	false;
			// A change in the line count, or in the length of either end line of the window,
			// counts as new content and forces a new measurement.
			if
			(
				m_nPreviousLineCount != LineCount
			||	m_nPreviousWidthSearchLineLength != GetLineLength(m_nWidthSearchFirstLine)
			||	m_nPreviousIndexWidthSearchLastLine != GetLineLength(m_nWidthSearchLastLine)
			)
			{
				newRegion	=	true;
			}

			// The work has already been done, 
			// & there are no new lines and no major movement on screen
			if 
			(   !newRegion
			&&  m_nMaxLineWidth >= 0 
			&&  nLineRectTopLineNumber >= m_nWidthSearchFirstLine && nLineRectBottomLineNumber <= m_nWidthSearchLastLine)
			{
				return m_nMaxLineWidth;
			}
	
			// For the whole page either side
			m_nWidthSearchFirstLine	=	nLineRectTopLineNumber - m_nLinesPerHalfPage / 2;
			if (m_nWidthSearchFirstLine < 0)
				m_nWidthSearchFirstLine	=	0;
			m_nWidthSearchLastLine		=	m_nWidthSearchFirstLine + m_nLinesPerHalfPage;
			if (m_nWidthSearchLastLine > LineCount - 1)
				m_nWidthSearchLastLine	=	LineCount - 1;


            // remember for the next time
			m_nPreviousLineCount						=	LineCount;
        	m_nPreviousWidthSearchLineLength			=	GetLineLength(m_nWidthSearchFirstLine);
			m_nPreviousIndexWidthSearchLastLine			=	GetLineLength(m_nWidthSearchLastLine);

			int maxLineWidth						=	0;
			using (Graphics g = Graphics.FromHwnd((IntPtr)Handle))
			{
				IntPtr hdc = IntPtr.Zero;
				try
				{
					hdc = g.GetHdc();
					for (int lineIndex = m_nWidthSearchFirstLine; lineIndex <= m_nWidthSearchLastLine; ++lineIndex)
					{
						string text = GetLineText(lineIndex);
						if (text != null)
						{
							int width = m_Glyph.MeasureTextString(hdc, text);
							if (width > maxLineWidth)
								maxLineWidth = width;
						}
					}
				}
				finally
				{
					g.ReleaseHdc(hdc);
				}
			}
			// One line height is added as padding to the right of the widest line.
			return maxLineWidth + LineHeight;
		}

		/// <summary>
		/// Set the scroll bars up each time something changes
		/// </summary>
        private void UpdateScrollBars()
        {
			// Horizontal SB
			if (m_rcView.Width < m_VirtualSize.Width)
			{
				hScrollBar1.Enabled				=	true;
				hScrollBar1.Minimum				=	0;
				// The range is the whole virtual width, and the page step is the view width. A
				// WinForms scroll bar can only reach Maximum - LargeChange + 1, so scrolling fully
				// right shows the document's right edge.
				hScrollBar1.Maximum				=	m_VirtualSize.Width;
				hScrollBar1.SmallChange			=	10;
				
				if (m_rcView.Width > 10)
				{
					hScrollBar1.LargeChange		=	m_rcView.Width;
				}
				else
				{
					// A view too narrow for a sensible page step gets a fixed step of 2.
					hScrollBar1.LargeChange		=	2;
				}
			}
			else
			{
				// Disabled with a minimal range; the value is not reset here.
				hScrollBar1.Minimum				=	0;
				hScrollBar1.Maximum				=	1;
				hScrollBar1.Enabled				=	false;
			}
			
			// Vertical SB
			if (m_rcView.Height < m_VirtualSize.Height)
			{
				vScrollBar1.Enabled				=	true;
				vScrollBar1.Minimum				=	0;
				if (LineCount - 1 >= 0)
					vScrollBar1.Maximum				=	LineCount - 1;
				else 
					vScrollBar1.Maximum				=	0;
				vScrollBar1.SmallChange			=	1;

				if (NumberOfLinesOnPage > 2)
					vScrollBar1.LargeChange		=	NumberOfLinesOnPage;
				else
					vScrollBar1.LargeChange		=	1;
			}
			else
			{
				vScrollBar1.Minimum				=	0;
				vScrollBar1.Maximum				=	1;
				vScrollBar1.Enabled				=	false;
			}

			// Tell the client we've updated the scroll bars
			OnSetupScrollBars(new SetupScrollBarsEventArgs(
							m_VirtualSize.Width,
							m_VirtualSize.Height,
							hScrollBar1.Enabled,
							hScrollBar1.Minimum,
							hScrollBar1.Maximum,
							hScrollBar1.SmallChange,
							hScrollBar1.LargeChange,
							vScrollBar1.Enabled,
							vScrollBar1.Minimum,
							vScrollBar1.Maximum,
							vScrollBar1.SmallChange,
							vScrollBar1.LargeChange));
        }

		protected void OnSetupScrollBars(SetupScrollBarsEventArgs e)
		{
			if (SetupScrollBars != null)
				SetupScrollBars(this, e);
		}

		private void LayoutFindPanel()
		{
			int availableHeight;

			Rectangle bounds	=	ClientRectangle;
			// When the find bar is visible it takes a full-width strip at the bottom, and the
			// scroll bars are placed above it. With both bars shown, the corner panel sits below
			// the vertical bar and right of the horizontal bar.
			availableHeight					=	bounds.Height;

			// provide space at the bottom for find container
			if (m_IncrementalSearch.Visible)
			{
				availableHeight				-=	m_IncrementalSearch.Height;
				m_IncrementalSearch.Width		=	ClientRectangle.Width;
				m_IncrementalSearch.Top			=	availableHeight;
			}

			switch ( m_ScrollBars )
			{
				// With only one bar shown, that bar spans the whole free length.
				case System.Windows.Forms.ScrollBars.Horizontal:
					hScrollBar1.Top			=	availableHeight - hScrollBar1.Height;
					hScrollBar1.Width		=	ClientRectangle.Width;
					break;
				case System.Windows.Forms.ScrollBars.Vertical:
					vScrollBar1.Left		=	ClientRectangle.Width - vScrollBar1.Width;
					vScrollBar1.Height		=	availableHeight;
					break;
				case System.Windows.Forms.ScrollBars.Both:
					hScrollBar1.Top			=	availableHeight - hScrollBar1.Height;
					hScrollBar1.Width		=	ClientRectangle.Width - m_BottomCornerPanel.Width;
					vScrollBar1.Left		=	ClientRectangle.Width - vScrollBar1.Width;
					vScrollBar1.Height		=	availableHeight - m_BottomCornerPanel.Height;
					m_BottomCornerPanel.Top	=	availableHeight - m_BottomCornerPanel.Height;
					m_BottomCornerPanel.Left	=	Width - m_BottomCornerPanel.Width;
					break;
			}
		}

		protected int ScreenToVirtualX(int x)
		{
			// Converts client x to virtual x. Example: with a 30-pixel margin and a horizontal
			// offset of 100, client x 180 is virtual 250; VirtualToScreenX undoes this.
			return x - rcVisible.Left + m_rcView.Left;
		}

		protected int ScreenToVirtualY(int y)
		{
			// Converts client y to virtual y; rcVisible.Top is the client top, so this adds the
			// top line's pixel offset.
			return y - rcVisible.Top + m_rcView.Top;
		}

		protected int VirtualToScreenX(int x)
		{
			x	-=	m_rcView.Left;
			x	+=	rcVisible.Left;

			return x;
		}

		protected int VirtualToScreenY(int y)
		{
			y	-=	m_rcView.Top;
			y	+=	rcVisible.Top;

			return y;
		}	

		private void InvalidateLines(int firstLine, int lastLine)
		{
			int first	=	Math.Min(firstLine, lastLine);
			int last	=	Math.Max(firstLine, lastLine);

			int x		=	rcVisible.X;
			int y		=	(first - nLineRectTopLineNumber) * m_nLineHeight;
			int width	=	rcVisible.Width;
			int height	=	(last - first + 1) * m_nLineHeight + 1;

			Rectangle	r	=	new Rectangle(x, y, width, height);
			Invalidate(r);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			// region to paint is empty
			if ( pe.ClipRectangle.Width <= 0 || pe.ClipRectangle.Height <= 0 )
				return;

			// Paint the background
			System.Drawing.Graphics graphics = pe.Graphics;
			Brush brush = new SolidBrush(BackColor);
			try
			{
				graphics.FillRectangle(brush, pe.ClipRectangle);
			}
			finally
			{
				if( brush != null )
				{
					((IDisposable)brush).Dispose();
				}
			}

			// Text and line backgrounds are limited to the part of the damaged area that lies
			// inside the text area.
			Rectangle r = pe.ClipRectangle;
			r.Intersect(rcVisible);
				
			graphics.SetClip(r);

			int startLine	=	ScreenToVirtualY(r.Y) / m_nLineHeight;
			int endLine		=	(ScreenToVirtualY(r.Bottom)) / m_nLineHeight + 1;

			if (startLine < 0)
				startLine = 0;
			
			if (endLine >= LineCount)
				endLine = LineCount - 1;

			// The first pass paints backgrounds through GDI+ before the device context is taken,
			// because Graphics drawing cannot be mixed with a held HDC.
			for (int lineIndex = startLine; lineIndex <= endLine; ++lineIndex)
			{
				int left		=	rcVisible.Left;
				int right		=	rcVisible.Right;
				int top			=	(lineIndex - nLineRectTopLineNumber) * m_nLineHeight;
				int bottom		=	top + m_nLineHeight;

				Rectangle	bounds	=	new Rectangle(left, top, right - left, bottom - top);

				OnPaintLineBackground(lineIndex, graphics, bounds);
				// The highlight fill is applied only when a color is set, on top of any background
				// the owner painted.
				if (m_bHighlightCurrentLine && lineIndex == m_nCaretLineIndex && HighlightColor != Color.Empty)
					using (SolidBrush highlightBrush = new SolidBrush(HighlightColor))
						graphics.FillRectangle(highlightBrush, bounds);
			}

			// Paint the text
			IntPtr hdc	=	IntPtr.Zero;
			try
			{
				// The second pass draws text through GDI on the raw device context.
				hdc		=	graphics.GetHdc();

				for (int lineIndex = startLine; lineIndex <= endLine; ++lineIndex)
				{
					// Each line is drawn from the document's left edge shifted by the horizontal
					// offset, and clipped to the part of its row inside the damaged area.
					int left				=	VirtualToScreenX(0);
					int top					=	VirtualToScreenY(m_nLineHeight * lineIndex);

					int cbLeft				=	rcVisible.X;
					int cbRight				=	rcVisible.Right;
					int cbTop				=	(lineIndex - nLineRectTopLineNumber) * m_nLineHeight;
					int cbBottom			=	cbTop + m_nLineHeight;
					Rectangle	cb			=	new Rectangle(cbLeft, cbTop, cbRight - cbLeft, cbBottom - cbTop);
					cb.Intersect(r);
					string text	=	GetLineText(lineIndex);

					if (text != null  && cb.Width > 0 && cb.Height > 0)
					{
						int selectionStart;
						int selectionEnd;

						selectionStart		=	-1;
						selectionEnd		=	-1;

						if (m_nSelectionStartLine == lineIndex && m_nSelectionEndLine == lineIndex)
						{
							if (m_nSelectionStartCharIndex < m_nSelectionEndCharIndex)
							{
								selectionStart	=	m_nSelectionStartCharIndex;
								selectionEnd	=	m_nSelectionEndCharIndex;
							}
							else
							{
								selectionStart	=	m_nSelectionEndCharIndex;
								selectionEnd	=	m_nSelectionStartCharIndex;
							}
						}
						else if (m_nSelectionStartLine == lineIndex)
						{
							if (m_nSelectionStartLine < m_nSelectionEndLine)
							{
								selectionStart	=	m_nSelectionStartCharIndex;
								selectionEnd	=	text.Length;
							}
							else
							{
								selectionStart	=	0;
								selectionEnd	=	m_nSelectionStartCharIndex;
							}
						}
						else if (m_nSelectionEndLine == lineIndex)
						{
							if (m_nSelectionStartLine < m_nSelectionEndLine)
							{
								selectionStart	=	0;
								selectionEnd	=	m_nSelectionEndCharIndex;
							}
							else
							{
								selectionStart	=	m_nSelectionEndCharIndex;
								selectionEnd	=	text.Length;
							}
						}
						else if ((lineIndex > m_nSelectionStartLine && lineIndex < m_nSelectionEndLine) ||
							(lineIndex > m_nSelectionEndLine && lineIndex < m_nSelectionStartLine))
						{
							selectionStart	=	0;
							selectionEnd	=	text.Length;
						}
 
						ICharacterFormatProvider formatter = 
							GetFormatProvider(lineIndex,
								                 selectionStart,
								                 selectionEnd);

						// A null formatter leaves the line undrawn.
						if (formatter != null)
							m_Glyph.DrawGlyphs(hdc,
									text,
									formatter,
									left,
									top,
									m_nLineHeight,
									cb,
									false);
					}
				}
			}
			finally
			{
				if (hdc != IntPtr.Zero)
					graphics.ReleaseHdc(hdc);
			}

			graphics.ResetClip();

			// The box outlines the caret line only when nothing is selected. It is solid in
			// HighlightBorderColor when focused or when HighlightWithoutFocus is set, and
			// otherwise dashed in the window text color.
			if (m_bHighlightCurrentLine && !IsSelection && m_nCaretLineIndex >= 0 && rcVisible.Width > 0)
			{
				int boxTop				=	(m_nCaretLineIndex - nLineRectTopLineNumber) * m_nLineHeight;
				Rectangle				boxRect =	new Rectangle(
															rcVisible.X,
															boxTop,
															rcVisible.Width - 1,
															LineHeight
														);

				if (Focused == true || HighlightWithoutFocus)
					using (Pen pen = new Pen(HighlightBorderColor))
						graphics.DrawRectangle(pen, boxRect);
				else
					graphics.DrawRectangle(caretPen, boxRect);
			}
		}

		protected virtual void OnPaintLineBackground(int lineIndex, Graphics g, Rectangle bounds)
		{
			// The default raises PaintLine; subclasses can override it to paint line backgrounds
			// themselves.
			if (PaintLine != null)
			{
				PaintLineEventArgs e	=	new PaintLineEventArgs(lineIndex, g, bounds);
				PaintLine(this, e);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Ctrl+C, Ctrl+A and Ctrl+F run copy, select-all and find; Ctrl+B is accepted and does
			// nothing.
			if (e.Control == true)
			{
				switch (e.KeyCode)
				{
					case Keys.B:
						break;
					case Keys.C:
						Copy();
						break;
					case Keys.A:
						SelectAll();
						break;
					case Keys.F:
						Find();
						break;
				}
			}
			base.OnKeyDown (e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Arrow, paging, Home and End keys are handled here, before the parent's dialog-key
			// processing can use them; each handled key returns true. Shift with any of them
			// extends the selection.
			bool extendSelection		=	(keyData & Keys.Shift) == Keys.Shift;

			if ((keyData & Keys.Control) == Keys.Control)
			{
				Keys key = (keyData & Keys.KeyCode);
				switch (key)
				{
					// Ctrl+Up and Ctrl+Down scroll one line without moving the caret.
					case Keys.Down:
						ScrollToLine(nLineRectTopLineNumber + 1);
						return true;
					case Keys.Up:
						ScrollToLine(nLineRectTopLineNumber - 1);
						return true;
					case Keys.Left:
					
						// Ctrl+Left goes to the start of the previous word, or from column 0 to
						// the end of the previous line.
						if (m_nCaretCharIndex > 0)
							WordLeft(extendSelection);
						else if (m_nCaretLineIndex > 0)
							MoveCaretPosition(m_nCaretLineIndex - 1, int.MaxValue, extendSelection, true);
						return true;
						
					case Keys.Right:
					
						// Ctrl+Right goes to the start of the next word, or from the line end to
						// the start of the next line.
						string currentLine	=	GetLineText(m_nCaretLineIndex);
						if (currentLine != null)
						{
							if (m_nCaretCharIndex < currentLine.Length) 
								WordRight(extendSelection);
							else
								MoveCaretPosition(m_nCaretLineIndex + 1, 0, extendSelection, true);
						}
						return true;
						
					// Ctrl+Home and Ctrl+End jump to the first or the last character of the
					// document.
					case Keys.Home:
						ScrollToLine(0);
						MoveCaretPosition(0, 0, extendSelection, true);
						return true;
					case Keys.End:
						ScrollToLine(LineCount - 1);
						MoveCaretPosition(LineCount - 1, int.MaxValue, extendSelection, true);
						return true;
				}
			}
			else
			{
				Keys key = (keyData & Keys.KeyCode);
				switch (key)
				{
					case Keys.Down:
						if (m_nCaretLineIndex < LineCount - 1)
							MoveToLine(m_nCaretLineIndex + 1, extendSelection, true);
						return true;
						
					// Page Down scrolls a page and moves the caret one page down at its remembered
					// column; past the end it goes to the last character.
					case Keys.Next:
						ScrollToLine(nLineRectTopLineNumber + NumberOfLinesOnPage);
						
						int newLineIndex		=	m_nCaretLineIndex + NumberOfLinesOnPage;
						if (newLineIndex < LineCount)
						{
							MoveToLine(newLineIndex, extendSelection, true);
						}
						else
						{
							MoveToLine(LineCount - 1, extendSelection, true);
							string lineText					=	GetLineText(LineCount - 1);
							
							if (lineText != null)
								MoveToChar(lineText.Length, extendSelection, true);
						}
						return true;
						
					case Keys.Up:
						if (m_nCaretLineIndex > 0)
							MoveToLine(m_nCaretLineIndex - 1, extendSelection, true);
						return true;
						
					// Page Up does the same upwards, stopping at the start of the document.
					case Keys.Prior:
						ScrollToLine(nLineRectTopLineNumber - NumberOfLinesOnPage);
						
						int newLineIndex2	=	m_nCaretLineIndex - NumberOfLinesOnPage;
						if (newLineIndex2 >= 0)
							MoveToLine(newLineIndex2, extendSelection, true);
						else
							MoveCaretPosition(0, 0, extendSelection, true);
						return true;
						
					// Left and Right move one character and wrap to the end or start of the
					// neighbouring line at a line boundary.
					case Keys.Left:
					
						string lineText2	=	GetLineText(m_nCaretLineIndex);
						if (lineText2 != null)
						{
							int newIndex	=	m_nCaretCharIndex - 1;
							if (newIndex >= 0)   // upper bound not needed because MoveToChar makes it safe
								MoveToChar(newIndex, extendSelection, true);
							else if (m_nCaretLineIndex > 0)
								MoveCaretPosition(m_nCaretLineIndex - 1, int.MaxValue, extendSelection, true);
						}
						return true;
						
					case Keys.Right:
					
						string lineText3		=	GetLineText(m_nCaretLineIndex);
						if (lineText3 != null)
						{
							int newIndex			=	m_nCaretCharIndex + 1;
							if (newIndex <= lineText3.Length)
								MoveToChar(newIndex, extendSelection, true);
							else if (m_nCaretLineIndex < LineCount - 1)
								MoveCaretPosition(m_nCaretLineIndex + 1, 0, extendSelection, true);
						}
						return true;
						
					// Home and End go to the start or the end of the caret line.
					case Keys.Home:
						MoveToChar(0, extendSelection, true);
						return true;
					case Keys.End:
						string lineText4		=	GetLineText(m_nCaretLineIndex);
						if (lineText4 != null)
							MoveToChar(lineText4.Length, extendSelection, true);
						return true;
				}
			}

			// The menu key opens the context menu near the text's top-left corner, at least 5
			// pixels in on both axes.
			if (keyData == Keys.Apps)
			{
				var xLeftPos	=		(LeftMargin > 5) ? LeftMargin : 5;
				var yTopPos	=		(LeftMargin > 5) ? LeftMargin : 5;

				ShowRightClickMenu(xLeftPos, yTopPos);
				return true;
			}
			
			return base.ProcessDialogKey (keyData);
		}

		private void WordLeft(bool extendSelection)
		{
			// Steps back over whitespace, then over the word before it, landing on that word's
			// first character. Example: in "foo  bar" the caret moves from 8 to 5, and from 5 to
			// 0.
			string currentLine		=	GetLineText(m_nCaretLineIndex);

			if (currentLine != null)
			{
				int newIndex			=	m_nCaretCharIndex - 1;

				while (newIndex >= 0)
				{
					if (!char.IsWhiteSpace(currentLine[newIndex]))
						break;
					--newIndex;
				}
				while (newIndex >= 0)
				{
					if (char.IsWhiteSpace(currentLine[newIndex]))
					{
						++newIndex;
						break;
					}
					--newIndex;
				}

				if (newIndex < 0)
					newIndex	=	0;

				if (newIndex > currentLine.Length)
					newIndex = currentLine.Length;

				MoveToChar(newIndex, extendSelection, true);
			}
		}

		private void WordRight(bool extendSelection)
		{
			// Skips whitespace, then the next word, then the whitespace after it, landing on the
			// start of the following word or at the line end. Example: in "foo  bar" the caret
			// moves from 0 to 5, and from 5 to 8.
			string lineText			=	GetLineText(m_nCaretLineIndex);

			if (lineText != null)
			{
				int newIndex			=	m_nCaretCharIndex;

				while (newIndex < lineText.Length)
				{
					if (!char.IsWhiteSpace(lineText[newIndex]))
					{
						break;
					}
					++newIndex;
				}

				while (newIndex < lineText.Length)
				{
					if (char.IsWhiteSpace(lineText[newIndex]))
						break;
					++newIndex;
				}

				while (newIndex < lineText.Length)
				{
					if (!char.IsWhiteSpace(lineText[newIndex]))
						break;
					++newIndex;
				}
				
				if (newIndex > lineText.Length)
					newIndex	=	lineText.Length;

				MoveToChar(newIndex, extendSelection, true);
			}
		}

		public void ScrollToLine(int lineNumber)
		{
			// Scrolling works only through the scroll bar value, whose ValueChanged handler
			// updates the top line, the layout and the paint. Requests are clamped to 0 and to the
			// highest reachable value, Maximum - LargeChange + 1.
			if (lineNumber != nLineRectTopLineNumber)
			{
				if (lineNumber < 0)
				{
					vScrollBar1.Value = 0;
				}
				else
				{
					if (lineNumber < (vScrollBar1.Maximum - vScrollBar1.LargeChange) + 1)
					{
						vScrollBar1.Value = lineNumber;
					}
					else
					{
						vScrollBar1.Value = (vScrollBar1.Maximum - vScrollBar1.LargeChange) + 1;
					}
				}
			}
		}

		public void ScrollToLeftOffset(int leftOffset)
		{
			// Same clamping as ScrollToLine, applied to the horizontal offset in virtual pixels.
			if (leftOffset != nLineRectLeftOffset)
			{
				if (leftOffset < 0)
				{
					hScrollBar1.Value = 0;
				}
				else
				{
					if (leftOffset < (hScrollBar1.Maximum - hScrollBar1.LargeChange) + 1)
					{
						hScrollBar1.Value = leftOffset;
					}
					else
					{
						hScrollBar1.Value = (hScrollBar1.Maximum - hScrollBar1.LargeChange) + 1;
					}
				}
			}
		}

		private void ScrollCaretIntoView(bool extendSelection)
		{
			if (m_nCaretLineIndex < nLineRectTopLineNumber)
			{
				ScrollToLine(m_nCaretLineIndex);
			}

			if (m_nCaretLineIndex > nLineRectBottomLineNumber - 1 &&
				NumberOfLinesOnPage >= 0)
			{
				ScrollToLine(m_nCaretLineIndex - (NumberOfLinesOnPage - 1));
			}

			// With extendSelection, horizontal scrolling just brings the caret to the edge.
			// Otherwise the view jumps so the caret lands three quarters across when moving left,
			// or a quarter across when moving right. Example: in a view 400 wide, a caret at x
			// 1000 past the right edge sets the offset to 900, leaving the caret 100 pixels in.
			if (VirtualToScreenX(m_CaretPositionDisplay.X) < rcVisible.Left
			||	VirtualToScreenX(m_CaretPositionDisplay.X) > rcVisible.Right)
			{
				int newLeftOffset;
				
				if (VirtualToScreenX(m_CaretPositionDisplay.X) < rcVisible.Left)
				{
					if (extendSelection)
						newLeftOffset	=	m_CaretPositionDisplay.X;
					else
						newLeftOffset	=	m_CaretPositionDisplay.X - rcVisible.Width / 4 * 3;
				}
				else
				{
					if (extendSelection)
						newLeftOffset	=	m_CaretPositionDisplay.X - rcVisible.Width;
					else
						newLeftOffset	=	m_CaretPositionDisplay.X - rcVisible.Width / 4;
				}

				if (newLeftOffset < 0)
				{
					hScrollBar1.Value = 0;
				}
				else
				{
					if (newLeftOffset < (hScrollBar1.Maximum - hScrollBar1.LargeChange) + 1)
					{
						hScrollBar1.Value = newLeftOffset;
					}
					else
					{
						hScrollBar1.Value = (hScrollBar1.Maximum - hScrollBar1.LargeChange) + 1;
					}
				}
			}
		}

		protected virtual void OnVScrolled(EventArgs e)
		{
			if (VScrolled != null)
				VScrolled(this, EventArgs.Empty);
		}

		protected virtual void OnHScrolled(EventArgs e)
		{
			if (HScrolled != null)
				HScrolled(this, EventArgs.Empty);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// The wheel scrolls by the system's lines-per-notch setting, downward for a negative
			// Delta, without moving the caret; with the bar disabled there is nothing to scroll.
			if (vScrollBar1.Enabled == false)
			{
				base.OnMouseWheel (e);
				return;
			}
			int lines	=	SystemInformation.MouseWheelScrollLines;

			if (e.Delta < 0)
				ScrollToLine(nLineRectTopLineNumber + lines);
			else
				ScrollToLine(nLineRectTopLineNumber - lines);

			base.OnMouseWheel (e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A click first clears any active child and focuses the control.
			if (Focused == false)
			{
				if (ActiveControl != null)
					ActiveControl	=	null;

				Focus();
			}

            // Only do the mouse processing code if it is inside the place where the text can be positioned
			if (! rcVisible.Contains(new Point(e.X, e.Y)))
						return;
						
			// A left click places the caret, extends the selection when Shift is held, and starts
			// a drag selection.
			if (e.Button == MouseButtons.Left)
			{
				if (rcVisible.Contains(e.X, e.Y))
				{
					MoveToPoint(e.X,
								e.Y,
								(ModifierKeys & Keys.Shift) == Keys.Shift,
								true);
					m_bTimerMouseDown	=	true;
				}
				return;
			}
			
			// right button
			if (e.Button == MouseButtons.Right)
			{
				// A right click opens the context menu at the pointer.
				ShowRightClickMenu ( e.X, e.Y );
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			// A new font means a new line height and new widths, so the caret is recreated at the
			// new height and its x is measured again.
			base.OnFontChanged(e);

			m_Glyph.Font = Font;
			
			CalculateLayout();
			Invalidate();
			
			SuppressCaretDraw();
			AllowCaretDraw();
			RecalculateCaretPositionDisplay();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Ends a drag and stops the auto-scroll timer.
			if (e.Button == MouseButtons.Left)
			{
				m_bTimerMouseDown	=	false;
				timer.Enabled		=	false;
			}
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// While dragging, moves inside the text area extend the selection directly. Outside
			// it, the timer takes over and keeps extending toward the pointer, which scrolls the
			// view. Without a drag, the pointer is an arrow left or right of the text area and an
			// I-beam over the text.
			if (e.Button == MouseButtons.Left && m_bTimerMouseDown)
			{
				if (rcVisible.Contains(e.X, e.Y))
				{
					MoveToPoint(e.X, e.Y, true, true);
					timer.Enabled		=	false;
				}
				else
				{
					timer.Enabled		=	true;
				}
			}
			else
			{
				if(e.X < rcVisible.X ||
					e.X > rcVisible.Right)
				{
					if(Cursor != System.Windows.Forms.Cursors.Arrow)
					{
						Cursor = System.Windows.Forms.Cursors.Arrow;
					}
				}
				else if (Cursor != System.Windows.Forms.Cursors.IBeam)
				{
					Cursor = System.Windows.Forms.Cursors.IBeam;
				}
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// Every 50 ms during a drag outside the text area, moves the caret toward the
			// pointer's client position, extending the selection. MoveToPoint clamps the line and
			// scrolls the caret into view, so the view follows the pointer.
			Point screenPosition	=	PointToClient(Cursor.Position);
			int x					=	screenPosition.X;
			int y					=	screenPosition.Y;

			MoveToPoint(x, y, true, true);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// The preceding mouse down has already placed the caret. After whitespace, it selects
			// up to the start of the next word; otherwise it goes to the start of the current word
			// and selects the word and the whitespace after it.
			string text		=	GetLineText(m_nCaretLineIndex);
			if (text != null)
			{
				if (m_nCaretCharIndex > 0 &&
					m_nCaretCharIndex - 1 < text.Length &&
					char.IsWhiteSpace(text[m_nCaretCharIndex - 1]))
				{
					WordRight(true);
				}
				else
				{
					WordLeft(false);
					WordRight(true);
				}
			}
		}

		#region windows generated
		/// <summary>
		/// Builds the two scroll bars, the corner panel, the hidden find bar, the 50 ms drag timer
		/// and the three-item context menu, and wires their events to the handlers below.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemCopy = new System.Windows.Forms.MenuItem();
			this.menuItemSelectAll = new System.Windows.Forms.MenuItem();
			this.menuItemFind = new System.Windows.Forms.MenuItem();
			this.m_BottomCornerPanel = new System.Windows.Forms.Panel();
			this.m_IncrementalSearch = new IncrementalSearch();
			this.SuspendLayout();

			// 
			// hScrollBar1
			// 
			this.hScrollBar1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.hScrollBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 280);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(280, 16);
			this.hScrollBar1.TabIndex = 0;
			this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);

			// 
			// vScrollBar1
			// 
			this.vScrollBar1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.vScrollBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.vScrollBar1.Location = new System.Drawing.Point(280, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(17, 280);
			this.vScrollBar1.TabIndex = 1;
			this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);

			// 
			// timer
			// 
			this.timer.Interval = 50;
			this.timer.Tick += new System.EventHandler(this.Timer_Tick);

			//
			// contextMenu1
			//
			this.contextMenu1.MenuItems.AddRange(
			new System.Windows.Forms.MenuItem[] {
				this.menuItemCopy,
				this.menuItemSelectAll,
				this.menuItemFind});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);

			// 
			// menuItemCopy
			// 
			this.menuItemCopy.Index = 0;
			this.menuItemCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuItemCopy.Text = "&Copy";
			this.menuItemCopy.Click += new System.EventHandler(this.menuItemCopy_Click);

			// 
			// menuItemSelectAll
			// 
			this.menuItemSelectAll.Index = 1;
			this.menuItemSelectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menuItemSelectAll.Text = "Select &All";
			this.menuItemSelectAll.Click += new System.EventHandler(this.menuItemSelectAll_Click);

			// 
			// menuItemFind
			// 
			this.menuItemFind.Index = 2;
			this.menuItemFind.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menuItemFind.Text = "&Find...";
			this.menuItemFind.Click += new System.EventHandler(this.menuItemFind_Click);

			// 
			// m_BottomCornerPanel
			// 
			this.m_BottomCornerPanel.BackColor = System.Drawing.SystemColors.Control;
			this.m_BottomCornerPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.m_BottomCornerPanel.Location = new System.Drawing.Point(280, 280);
			this.m_BottomCornerPanel.Name = "m_BottomCornerPanel";
			this.m_BottomCornerPanel.Size = new System.Drawing.Size(16, 16);
			this.m_BottomCornerPanel.TabIndex = 2;

			// 
			// m_IncrementalSearch
			// 
			this.m_IncrementalSearch.Location = new System.Drawing.Point(0, 296);
			this.m_IncrementalSearch.Name = "m_IncrementalSearch";
			this.m_IncrementalSearch.NotFoundColor = System.Drawing.Color.Pink;
			this.m_IncrementalSearch.Size = new System.Drawing.Size(296, 28);
			this.m_IncrementalSearch.TabIndex = 3;
			this.m_IncrementalSearch.Visible = false;
			this.m_IncrementalSearch.SearchForPrevious  +=	new  EventHandler<SearchEventArgs>(this.m_IncrementalSearch_SearchForPrevious);
			this.m_IncrementalSearch.SearchForNext		+=	new  EventHandler<SearchEventArgs>(this.m_IncrementalSearch_SearchForNext);
			this.m_IncrementalSearch.Close				+=	new  EventHandler(this.m_IncrementalSearch_Closed);

			this.Controls.Add(this.m_IncrementalSearch);
			this.Controls.Add(this.m_BottomCornerPanel);
			this.Controls.Add(this.vScrollBar1);
			this.Controls.Add(this.hScrollBar1);

			this.Name = "ColoredTextBox";
			this.Size = new System.Drawing.Size(296, 328);
			this.ResumeLayout(false);
		}
		#endregion // windows generated

		private void vScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			// The scroll bar value is the only source of the top line; every vertical scroll,
			// whether by bar, keys, wheel or code, ends here.
			nLineRectTopLineNumber = vScrollBar1.Value;
			CalculateLayout();
			Invalidate();

			OnVScrolled(EventArgs.Empty);
		}

		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			// Same for the horizontal offset: the bar's value is copied, then the layout and the
			// paint follow.
			nLineRectLeftOffset				=	hScrollBar1.Value;
			CalculateLayout();
            Invalidate();

			OnHScrolled(EventArgs.Empty);
		}

		private void menuItemCopy_Click(object sender, EventArgs e)
		{
			Copy();
		}

		private void menuItemSelectAll_Click(object sender, EventArgs e)
		{
			SelectAll();
		}

		private void menuItemFind_Click(object sender, EventArgs e)
		{
			Find();
		}

		private void contextMenu1_Popup(object sender, EventArgs e)
		{
			// Copy is offered only when text is selected.
			menuItemCopy.Enabled	=	IsSelection;
		}

		private void m_IncrementalSearch_Closed(object sender, EventArgs e)
		{
			// Gives the bar's space back to the text area and focus back to the control, then
			// notifies the owner.
			LayoutFindPanel();
			CalculateLayout();
			Focus();
			if (SearchClosed != null)
				SearchClosed(sender, e);
		}

		[DefaultValue(true),
		Description("When this is set to true the interactive help part of the control cannot be closed via UI. It can still be closed via the IsFindVisible property."),
		Category("Appearance")]
		public bool AllowFindClose
		{
			get
			{
				return m_IncrementalSearch.AllowClose;
			}
			set
			{
				m_IncrementalSearch.AllowClose = value;
			}
		}

		public void HideFind()
		{
			// Respects AllowClose, then runs the same relayout and notification as closing from
			// the bar itself.
			if (m_IncrementalSearch.AllowClose == true)
			{
				m_IncrementalSearch.Visible = false;
				m_IncrementalSearch_Closed(m_IncrementalSearch, new EventArgs());
			}
		}

		private void m_IncrementalSearch_SearchForNext(object sender, SearchEventArgs e)
		{
			// The bar's request goes to the owner's handlers if any exist; otherwise the built-in
			// search runs with CaseSensitiveSearch and reports whether it found a match.
			if (SearchForNext != null)
			{
				SearchForNext(sender, e);
			}
			else
			{
				e.Found = FindString(e.SearchString, true, m_bCaseSensitiveSearch);
			}
		}

		private void m_IncrementalSearch_SearchForPrevious(object sender, SearchEventArgs e)
		{
			if (SearchForPrevious != null)
			{
				SearchForPrevious(sender, e);
			}
			else
			{
				e.Found = FindString(e.SearchString, false, m_bCaseSensitiveSearch);
			}
		}
		
		/// <summary>
		/// Displays the right click menu for the text box at the specified position
		/// To allow special menu options to be added when the menu is shown, call AddRightClickMenuItem
		/// </summary>
		public virtual void ShowRightClickMenu (int x, int y)
		{
			contextMenu1.Show(this, new Point(x, y));
		}

		public void AddRightClickMenuItem ( MenuItem menuItem )
		{
			// The item is added after Copy, Select All and Find.
			contextMenu1.MenuItems.Add(menuItem);
		}

		protected override void Dispose( bool disposing )
		{
			// The container owns the timer; the caret pen is owned here and is disposed directly.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				caretPen.Dispose();
			}
			base.Dispose( disposing );
		}

		public delegate void CaretPositionChangedEventHandler(object sender, CaretPositionChangedEventArgs e);
		public delegate void CopyToClipboardEventHandler(object sender, CopyEventArgs e);
		public delegate void FindOpenEventHandler(object sender, FindEventArgs e);
		public delegate void GetFormatEventHandler(object sender, GetFormatEventArgs e);
		public delegate void GetLineCountEventHandler(object sender, GetLineCountEventArgs e);
		public delegate void GetLineEventHandler(object sender, GetLineEventArgs e);
		public delegate void PaintLineEventHandler(object sender, PaintLineEventArgs e);
		public delegate void SearchEventHandler(object sender, SearchEventArgs e);
		public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
		public delegate void SetupScrollBarsEventHandler(object sender, SetupScrollBarsEventArgs e);
	}
}
