/*
 * Shows read-only text in a WinForms user control that draws its own text. A subclass supplies the
 * line text, character offsets and colours by overriding the virtual members, and a GDI text
 * painter draws them. Both scroll bars hold pixel values, and their ValueChanged handlers turn
 * those values into a top line and a left offset, then redo the layout and repaint. Keyboard
 * moves, mouse clicks and find results all pass through SetCaretPosition or
 * SetCaretPositionByMouse, which update the caret, the selection and the scroll position before
 * SyncCaret moves the Win32 caret. The selection is two absolute character offsets: start is the
 * anchor and end follows the caret, so start can be greater than end. CalculateLayout must run
 * before SetupScrollBars, because SetupScrollBars reads the canvas and content sizes that
 * CalculateLayout computes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// The default virtual members describe a demo document of 100 lines. Each line is its index
	/// padded to five digits, and line starts are 6 offsets apart, so a subclass overrides them to
	/// show real text.
	/// </summary>
	public class BaseTextBox : UserControl
	{
		/// <summary>
		/// Raised by both scroll handlers after the new layout has been computed and painted.
		/// </summary>
		public event EventHandler Scrolled;
		/// <summary>
		/// Win32 gives a thread only one caret, so the caret is created when focus arrives and
		/// destroyed when it leaves.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			ShowCaret();
			base.OnGotFocus(e);
		}
		protected override void OnLostFocus(EventArgs e)
		{
			HideCaret();
			base.OnLostFocus(e);
		}

		/// <summary>
		/// The caret is 1 pixel wide and one line high. CreateCaret makes it hidden, so it only
		/// becomes visible when SyncCaret calls the Win32 ShowCaret.
		/// </summary>
		private void ShowCaret()
		{
			//keep win32 caret in sync with our caret
			CreateCaret(this.Handle, IntPtr.Zero, 1, m_intLineHeight);
			SyncCaret();
		}
		/// <summary>
		/// Records that the caret is hidden before destroying it, so the next SyncCaret knows it
		/// must call ShowCaret on the new caret.
		/// </summary>
		private void HideCaret()
		{
			//remove win32 caret
			if (!m_bIsWin32CaretHidden)
			{
				HideCaret(this.Handle);
				m_bIsWin32CaretHidden = true;
			}
			DestroyCaret();
		}

		private void SyncCaret()
		{
			//keep win32 caret in sync with our caret
			if (this.Focused)
			{
				int x = VirtualToScreenX(m_OldCaretPosition.X);
				int y = VirtualToScreenY(m_OldCaretPosition.Y);
				if (m_bIsCaretOn && m_rctView.Contains(x, y))
				{
					if (m_bIsWin32CaretHidden)
					{
						ShowCaret(this.Handle);
						m_bIsWin32CaretHidden = false;
					}
					// SetCaretPos returns false when this thread has no caret, so the caret is
					// recreated and shown before it is positioned again.
					bool bSucceeded = SetCaretPos(x,y);
					if (!bSucceeded)
					{
						//the caret no longer exists
						//if this is a simple case where the win32 caret was destroyed by
						//the appearance of a message box then restore it
						CreateCaret(this.Handle, IntPtr.Zero, 1, m_intLineHeight);
						ShowCaret(this.Handle);
						SetCaretPos(x, y);
					}
				}
				else
				{
					//assert caret off
					if (!m_bIsWin32CaretHidden)
					{
						m_bIsWin32CaretHidden = true;
						HideCaret(this.Handle);
					}
				}
			}
		}

		/// <summary>
		/// EnableCaret and DisableCaret resync only when the flag actually changes, so calling them
		/// again costs nothing.
		/// </summary>
		public void EnableCaret()
		{
			if (!m_bIsCaretOn)
			{
				m_bIsCaretOn = true;
				SyncCaret();
			}
		}

		public void DisableCaret()
		{
			if (m_bIsCaretOn)
			{
				m_bIsCaretOn = false;
				SyncCaret();
			}
		}

		protected int FirstVisibleLine
		{
			get { return m_topLineIndex; }
		}
		protected int LastVisibleLine
		{
			get { return m_bottomLineIndex; }
		}
		protected int CaretLineIndex
		{
			get { return m_CaretLineIndex; }
		}
		protected int CaretCharIndex
		{
			get{return m_CaretCharIndex;}
		}
		/// <summary>
		/// Read-only views of the state for subclasses. SelectionStart is the anchor and
		/// SelectionEnd follows the caret, so either one can be the larger.
		/// </summary>
		protected long SelectionStart
		{
			get{return m_lSelectionStart;}
		}
		protected long SelectionEnd
		{
			get{return m_lSelectionEnd;}
		}
		protected int SelectionStartLine
		{
			get { return m_intSelectionStartLineNumber; }
		}
		protected int SelectionEndLine
		{
			get { return m_intSelectionEndLineNumber; }
		}
		/// <summary>
		/// Starting value only; CalculateLayout replaces it with the height measured from the
		/// current font.
		/// </summary>
		private int m_intLineHeight = 18;  //pixels
		/// <summary>
		/// Width of a tab in characters, read and written through TabWidth.
		/// </summary>
		private int m_intTabWidth = 4;		// chars

		/// <summary>
		/// m_topLineIndex is the vertical scroll value divided by the line height.
		/// m_bottomLineIndex is the top line plus one page of lines, capped at LineCount - 1.
		/// </summary>
		private int m_topLineIndex;        
		private int m_bottomLineIndex;
		/// <summary>
		/// Horizontal scroll offset in pixels, copied from the horizontal scroll bar's Value.
		/// </summary>
		private int m_leftOffset;

		private int m_CaretLineIndex;
		private int m_CaretCharIndex;
		/// <summary>
		/// -1 means the width has not been measured yet; GetMaxWidth reuses its cached result only
		/// when this is zero or more.
		/// </summary>
		private int m_maxWidth = -1;
		private bool m_bIsWin32CaretHidden = true;
		private bool m_bIsCaretOn = true; //it is only visible if the userControl is focussed
		/// <summary>
		/// m_rctView is the text area in control coordinates, without the left margin and the
		/// scroll bars. m_rctCanvas has the same size but sits in document pixels at the scroll
		/// offset, and the ScreenToVirtual and VirtualToScreen methods map between the two.
		/// </summary>
		private Rectangle m_rctView;
		private Rectangle m_rctCanvas;
		/// <summary>
		/// The full document size in pixels: the widest measured line plus one line height, by
		/// LineCount times the line height.
		/// </summary>
		private Size m_szStretchableArea;
		/// <summary>
		/// Caret position in document pixels. X is the measured width of the text before the caret
		/// character, and Y is the line index times the line height.
		/// </summary>
		private Point m_OldCaretPosition;
        private System.Windows.Forms.HScrollBar m_HScrollBar;
        private System.Windows.Forms.VScrollBar m_VScrollBar;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// m_iAttributesDrawn is the number of lines measured when finding the widest line, four
        /// pages' worth, set on resize and on font change. m_iMaxWidthFirstLine is the first line
        /// of that measured window.
        /// </summary>
        private int m_iAttributesDrawn;
        private int m_iMaxWidthFirstLine;
        Brush m_BlackBrush;
        private System.Windows.Forms.Timer m_tmrAutoScroll;
        private System.Windows.Forms.ContextMenu m_RightClickContextMenu;
        private System.Windows.Forms.MenuItem CopyMenuItem;
        private System.Windows.Forms.MenuItem SelectAllMenuItem;
        private System.Windows.Forms.MenuItem m_FindMenuItem;
        private System.Windows.Forms.Panel m_BottomCornerPanel;
        /// <summary>
        /// Absolute character offsets produced by GetCharOffset, each paired with the line number
        /// it falls on.
        /// </summary>
        private long m_lSelectionStart;
        private long m_lSelectionEnd;
        private int m_intSelectionStartLineNumber;
        private int m_intSelectionEndLineNumber;
        private GdiFormattedTextPainter m_OurGraphics;
        private bool m_bMouseDown;
		private ZalriLio.Shared.Controls.FindForm m_findWindow = new ZalriLio.Shared.Controls.FindForm();
		/// <summary>
		/// The find form is added to the parent form's owned forms only on the first Find call.
		/// </summary>
		private bool m_bOwnedFormBeingUsed;

		protected int LineHeight
		{
			get { return m_intLineHeight; }
		}

		/// <summary>
		/// Only whole lines are counted. Example: a view 184 pixels high with 18-pixel lines gives
		/// 10.
		/// </summary>
		protected int NumberOfLinesOnPage
		{
			get { return m_rctView.Height / m_intLineHeight; }
		}

        /// <summary>
        /// Pixels to the left of the text view that subclasses reserve; the view rectangle starts
        /// at this X.
        /// </summary>
        protected virtual int LeftMargin
        {
            get { return 0; }
        }

        protected virtual bool DrawToEdge
        {
            get { return true; }
        }

        protected virtual int LineCount
		{
			get { return 100; }
		}

		protected virtual int MaxLineLength
		{
			get { return 100; }
		}

		/// <summary>
		/// A null result means the line is not available. Every caller checks for null and then
		/// skips the line or stops the caret.
		/// </summary>
		protected virtual string GetLineText(int lineIndex)
		{
			return lineIndex.ToString("00000");
		}

		/// <summary>
		/// Absolute offset of the line's first character. Selection tests and colour lookups add
		/// the column to this value.
		/// </summary>
		protected virtual long GetStartIndexOfLine(int lineIndex)
		{
			return lineIndex * 6;
		}

		/// <summary>
		/// The colour is looked up by absolute offset. The default alternates colours between odd
		/// and even offsets.
		/// </summary>
		protected virtual Color GetColourOfCharacter(long charIndex)
		{
			if (charIndex % 2 == 1)
				return Color.Black;
			else
				return Color.Green;
		}

        /// <summary>
        /// The default returns the brush made from ForeColor in the constructor, whatever colour is
        /// passed in.
        /// </summary>
        protected virtual Brush GetTextBrush(Color color)
        {
            return m_BlackBrush;
        }

        protected virtual Color GetBackColourOfCharacter(long charIndex, int lineIndex)
		{
			return this.BackColor;
		}

		public void SelectAll()
		{
			m_lSelectionStart = 0;
			m_intSelectionStartLineNumber = 0;

			if (LineCount > 0)
			{
				string line = GetLineText(LineCount - 1);
				int charLength = 0;
				if (line != null)
					charLength = line.Length;

				m_intSelectionEndLineNumber = LineCount - 1;
				m_lSelectionEnd = GetStartIndexOfLine(m_intSelectionEndLineNumber) + charLength;
				Invalidate();
			}
		}

		/// <summary>
		/// Puts the two offsets, and their line numbers, into ascending order before calling
		/// CopyToClipBoard, because the anchor may come after the caret. An empty selection copies
		/// nothing.
		/// </summary>
		public void Copy()
		{
			if (m_lSelectionStart != m_lSelectionEnd)
			{
				if (m_lSelectionStart < m_lSelectionEnd)
				{
					CopyToClipBoard(m_lSelectionStart, m_lSelectionEnd, m_intSelectionStartLineNumber, m_intSelectionEndLineNumber);
				}
				else
				{
					CopyToClipBoard(m_lSelectionEnd, m_lSelectionStart, m_intSelectionEndLineNumber, m_intSelectionStartLineNumber);
				}
			}
		}

		/// <summary>
		/// Fills the find text from the selection, using only the first line of the selection. A
		/// selection spanning lines gives the rest of that first line; a one-line selection gives
		/// exactly the selected span. The Win32 caret is destroyed here, and the next focus gain
		/// creates it again.
		/// </summary>
		public void Find()
		{
			if (!m_bOwnedFormBeingUsed)
			{
				ParentForm.AddOwnedForm(m_findWindow);
				m_bOwnedFormBeingUsed = true;
			}
			
			HideCaret();
			if (SelectionStart != SelectionEnd)
			{
				string currentLineText;
				long lineStartIndex;

				string text = string.Empty;
				int selectionStart;
				int selectionEnd;

				if (m_lSelectionStart < m_lSelectionEnd)
				{
					currentLineText = GetLineText(m_intSelectionStartLineNumber);
					lineStartIndex = GetStartIndexOfLine(SelectionStartLine);
					selectionStart = (int)(m_lSelectionStart - lineStartIndex);
					selectionEnd = (int)(m_lSelectionEnd - lineStartIndex);
				}
				else
				{
					currentLineText = GetLineText(m_intSelectionEndLineNumber);
					lineStartIndex = GetStartIndexOfLine(SelectionEndLine);
					selectionStart = (int)(m_lSelectionEnd - lineStartIndex);
					selectionEnd = (int)(m_lSelectionStart - lineStartIndex);
				}
				if (currentLineText != null)
				{
					if (SelectionStartLine != SelectionEndLine)
					{
						text = currentLineText.Substring(selectionStart);
					}
					else
					{
						text = currentLineText.Substring(selectionStart, selectionEnd - selectionStart);
					}
				}
				m_findWindow.FindText = text;
			}
			m_findWindow.ShowFindForm();
		}

		/// <summary>
		/// This is called whenever text is copied to the clipboard, which won't happen
		/// often because this is a read only view.
		/// </summary>
		/// <param name="fromCharIndex">The first char to copy</param>
		/// <param name="toCharIndex">The last char to copy - 1 used to highlight.  fromCharIndex and toCharIndex will always indicate the bounds of the text to copy with fromCharIndex less than toCharIndex</param>
		/// <param name="fromLineIndex">The line index of fromCharIndex</param>
		/// <param name="toLineIndex">The line index of toCharIndex</param>
		protected virtual void CopyToClipBoard(long fromCharIndex, long toCharIndex, int fromLineIndex, int toLineIndex)
		{
		}


		protected virtual void ScrollToLine(int lineNumber)
		{
			int newValue = lineNumber * m_intLineHeight;
			if (newValue < 0)
				m_VScrollBar.Value = 0;
			else if (newValue < m_VScrollBar.Maximum - m_VScrollBar.LargeChange + 1)
				m_VScrollBar.Value = newValue;
			else
				m_VScrollBar.Value = m_VScrollBar.Maximum - m_VScrollBar.LargeChange + 1;
            return;
		}

        /// <summary>
        /// Always raises the event with EventArgs.Empty, whatever e holds.
        /// </summary>
        protected virtual void OnScrolled(EventArgs e)
        {
            if (Scrolled != null)
                Scrolled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the selection offsets without invalidating anything; only the scroll handlers
        /// repaint here.
        /// </summary>
        public void SetScrollBarsToTopLeft()
        {
            m_lSelectionStart = 0;
            m_lSelectionEnd = 0;
            m_intSelectionStartLineNumber = 0;
            m_intSelectionEndLineNumber = 0;
            TopLeftCharacterPosition = new Point(0, 0);
        }

        /// <summary>
        /// X is the horizontal offset in pixels and Y is a line index. The setter does nothing when
        /// the position is unchanged. Otherwise it converts Y to pixels, forces an axis to 0 when
        /// its bar is disabled, and clamps each axis to the highest value its bar can reach.
        /// Setting each Value then runs that bar's ValueChanged handler.
        /// </summary>
        public Point TopLeftCharacterPosition
        {
            get
            {
                return new Point(m_leftOffset, m_topLineIndex);
            }
            set
            {
                Point p = TopLeftCharacterPosition;
                if (p.X == value.X && p.Y == value.Y)
                    return;

                int valueX = value.X;
                int valueY = value.Y * m_intLineHeight;
                if ((valueY < 0) || (!m_VScrollBar.Enabled))
                    valueY = 0;
                if ((valueX < 0) || (!m_HScrollBar.Enabled))
                    valueX = 0;

                if (m_VScrollBar.Enabled && valueY > m_VScrollBar.Maximum - m_VScrollBar.LargeChange + 1)
                    valueY = m_VScrollBar.Maximum - m_VScrollBar.LargeChange + 1;
                if (m_HScrollBar.Enabled && valueX > m_HScrollBar.Maximum - m_HScrollBar.LargeChange + 1)
                    valueX = m_HScrollBar.Maximum - m_HScrollBar.LargeChange + 1;
                
                m_HScrollBar.Value = valueX;
                m_VScrollBar.Value = valueY;
            }
        }

        /// <summary>
        /// The brush and the painter are created before InitializeComponent, because setting Font
        /// there can raise OnFontChanged, which uses the painter.
        /// </summary>
        public BaseTextBox()
		{
            m_BlackBrush = new SolidBrush(ForeColor);
            m_OurGraphics = new GdiFormattedTextPainter(Font);

            InitializeComponent();

			m_findWindow = new ZalriLio.Shared.Controls.FindForm();
			m_findWindow.Find += new EventHandler(FindDialogSearchClick);

            // Switch the needed styles on.
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Uses Graphics.FromHwnd(Handle) to measure the line height, so the window handle
            // exists after construction.
            CalculateLayout();
            SetupScrollBars();
		}

		/// <summary>
		/// Hides the find form whenever this control's visibility changes, and ignores any
		/// exception that raises.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			try
			{
				if (m_findWindow != null)
				{
					m_findWindow.Hide();
				}
			}
			catch
			{}

			base.OnVisibleChanged(e);
		}

		public void CloseFindDialog()
		{
			if(m_findWindow != null)
			{
				m_findWindow.Hide();
			}
		}

        /// <summary>
        /// Hiding the vertical bar also hides the corner panel and stretches the horizontal bar
        /// across the full width. Showing it leaves room for the panel. Both cases then recompute
        /// the layout and scroll ranges and repaint at once.
        /// </summary>
        public bool VScrollBarVisible
        {
            get
            {
                return m_VScrollBar.Visible;
            }
            set
            {
                m_VScrollBar.Visible = value;
                if (value == false)
                {
                    m_BottomCornerPanel.Visible = false;
                    m_HScrollBar.Width = Width;
                    CalculateLayout();
                    SetupScrollBars();
                    Refresh();
                }
                else
                {
                    m_BottomCornerPanel.Visible = true;
                    m_HScrollBar.Width = Width - m_BottomCornerPanel.Width;
                    CalculateLayout();
                    SetupScrollBars();
                    Refresh();
                }
            }
        }

		public int TabWidth
		{
			get { return m_intTabWidth; }
			set { m_intTabWidth = value; }
		}

        #region win32 Caret code

        /// <summary>
        /// Win32 caret functions from user32. The caret belongs to the calling thread, which is why
        /// DestroyCaret takes no window.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool CreateCaret(IntPtr hWnd, IntPtr hBmp, int nWidth, int nHeight);
        [DllImport("user32.dll")]
        static extern bool SetCaretPos(int x, int y);
        [DllImport("user32.dll")]
        static extern bool ShowCaret(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool HideCaret(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool DestroyCaret();

        #endregion

		/// <summary>
		/// Recomputes, in this order: line height from the font, view rectangle, bottom line,
		/// widest line, canvas and content size. Later steps read values set by earlier ones.
		/// </summary>
		public void CalculateLayout()
		{
            using (Graphics graphics = Graphics.FromHwnd(Handle))
            {
                IntPtr hdc = IntPtr.Zero;
                try
                {
                    hdc = graphics.GetHdc();
                    m_intLineHeight = m_OurGraphics.CalculateLineHeightFromHDC(hdc);
                }
                finally
                {
                    if (hdc != IntPtr.Zero)
                        graphics.ReleaseHdc(hdc);
                }
            }

            int scrollbarWidth = 0;
            int scrollbarHeight = 0;
            if (m_VScrollBar.Visible )
				scrollbarWidth = m_VScrollBar.Width;
            if (m_HScrollBar.Visible)
                scrollbarHeight = m_HScrollBar.Height;

            // Example: a control 300 by 200 with both 17-pixel bars visible and no margin gives a
            // view 282 wide and 184 high. That is 10 lines, so a top line of 5 gives a bottom line
            // of 15.
            m_rctView = new Rectangle(LeftMargin, 0, Width - (scrollbarWidth + 1) - LeftMargin, Height - scrollbarHeight + 1);
			m_bottomLineIndex = m_topLineIndex + NumberOfLinesOnPage;
			if (m_bottomLineIndex > LineCount - 1)
				m_bottomLineIndex = LineCount - 1;

			m_maxWidth = GetMaxWidth();

			m_rctCanvas = new Rectangle(m_leftOffset, m_topLineIndex * m_intLineHeight, m_rctView.Width, m_rctView.Height);
			m_szStretchableArea = new Size(m_maxWidth, LineCount * m_intLineHeight);

			//if the deletion of a line has caused m_CaretCharIndex to point off the end of a line then
			//we need to move the caret postionn back into the line
			if (!m_bIsWin32CaretHidden)
			{
				string line = GetLineText(m_CaretLineIndex);
				if (line == null)
				{
					HideCaret();
					return;
				}
				if (m_CaretCharIndex > line.Length)
				{
					HideCaret();
				}
			}
		}

		private int GetMaxWidth()
		{
			if ((m_maxWidth >= 0) && (m_topLineIndex > m_iMaxWidthFirstLine) && (m_bottomLineIndex < m_iMaxWidthFirstLine + m_iAttributesDrawn))
				return m_maxWidth;

			// Before OnResize sets m_iAttributesDrawn it is 0, so only the top line is measured,
			// and it is measured on every call.
			m_iMaxWidthFirstLine = m_topLineIndex - (m_iAttributesDrawn / 2);
			if (m_iMaxWidthFirstLine < 0)
				m_iMaxWidthFirstLine = 0;

			int maxWidth = 0;
			int startLine = m_iMaxWidthFirstLine;
			int endLine = startLine + m_iAttributesDrawn;
			if (endLine > LineCount - 1)
				endLine = LineCount - 1;
			if (startLine < 0)
				startLine = 0;
			if (endLine > LineCount - 1)
				endLine = LineCount - 1;

			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				IntPtr hdc = IntPtr.Zero;
				try
				{
					hdc = graphics.GetHdc();

					for (int l = startLine; l <= endLine; l++)
					{
						string text = GetLineText(l);
						if (text != null)
						{
							int w = m_OurGraphics.MeasureTextString(hdc, text);
							if (w > maxWidth)
								maxWidth = w;
						}
					}
				}
				finally
				{
					graphics.ReleaseHdc(hdc);
				}
			}

			// One line height is added as padding on the right.
			return maxWidth + m_intLineHeight;
		}

		/// <summary>
		/// The horizontal bar is enabled only when the content is wider than the canvas. The
		/// vertical bar's range covers every line in pixels, and one page (LargeChange) is the
		/// whole lines in the view, or a single line when the view is less than two lines high. A
		/// disabled bar gets the range 0 to 1.
		/// </summary>
		protected void SetupScrollBars()
		{
			if (m_rctCanvas.Width < m_szStretchableArea.Width)
			{
				m_HScrollBar.Enabled = true;
				m_HScrollBar.Minimum = 0;
				m_HScrollBar.Maximum = m_szStretchableArea.Width;
				m_HScrollBar.SmallChange = 10;
				if (m_rctCanvas.Width > 10)
					m_HScrollBar.LargeChange = m_rctCanvas.Width;
				else
					m_HScrollBar.LargeChange = 2;
			}
			else
			{
				m_HScrollBar.Minimum = 0;
				m_HScrollBar.Maximum = 1;
				m_HScrollBar.Enabled = false;
			}

			if (m_rctCanvas.Height < m_szStretchableArea.Height)
			{
				m_VScrollBar.Enabled = true;
				m_VScrollBar.Minimum = 0;
				m_VScrollBar.Maximum = m_intLineHeight * LineCount;
                m_VScrollBar.SmallChange = m_intLineHeight;

				if (m_rctCanvas.Height > LineHeight * 2)
					m_VScrollBar.LargeChange = LineHeight * NumberOfLinesOnPage;
				else
					m_VScrollBar.LargeChange = LineHeight;
			}
			else
			{
				m_VScrollBar.Minimum = 0;
				m_VScrollBar.Maximum = 1;
				m_VScrollBar.Enabled = false;
			}			
		}

		/// <summary>
		/// virtual = screen - view.Left + canvas.Left. Example: with a margin of 20 and a left
		/// offset of 50, screen X 30 is document X 60.
		/// </summary>
		protected int ScreenToVirtualX(int x)
		{
			return x - m_rctView.Left + m_rctCanvas.Left;  
		}

		protected int ScreenToVirtualY(int y)
		{
			return y - m_rctView.Top + m_rctCanvas.Top;
		}

		protected int VirtualToScreenX(int x)
		{
			x -= m_rctCanvas.Left;
			x += m_rctView.Left;
			return x;
		}

		protected int VirtualToScreenY(int y)
		{
			y -= m_rctCanvas.Top;
			y += m_rctView.Top;
			return y;
		}

		protected int GetCharOffset(int lineNumber, int charIndex)
		{
			return charIndex + (int)GetStartIndexOfLine(lineNumber);
		}

		/// <summary>
		/// Fills the damaged area with BackColor, clips drawing to the view, and finds the lines
		/// that area covers in document pixels. Each of those lines is then drawn in one painter
		/// call.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            Rectangle r = e.ClipRectangle;
            if (r.Width <= 0 || e.ClipRectangle.Height <= 0)
                return;

			Graphics g = e.Graphics;
			using (Brush backColourBrush = new SolidBrush(BackColor))
				g.FillRectangle(backColourBrush, e.ClipRectangle);

			r = e.ClipRectangle;
			r.Intersect(m_rctView);
			g.SetClip(r);

			int startLineIndex = ScreenToVirtualY(r.Y) / m_intLineHeight;
			int endLineIndex = ScreenToVirtualY(r.Bottom) / m_intLineHeight + 1;
			if (startLineIndex < 0)
				startLineIndex = 0;
			if (endLineIndex >= LineCount)
				endLineIndex = LineCount - 1;

			IntPtr hdc = IntPtr.Zero;
			try
			{
				hdc = g.GetHdc();

				for (int lineIndex = startLineIndex; lineIndex <= endLineIndex; lineIndex++)
				{
					int xPos = VirtualToScreenX(0);
					int yPos = VirtualToScreenY(m_intLineHeight * lineIndex);
					int left = m_rctView.X;
					int right = m_rctView.Right;
					// The row's top is measured from the top line, which matches screen
					// coordinates because the view starts at Y 0.
					int top = (lineIndex - m_topLineIndex) * m_intLineHeight;
					int bottom = top + m_intLineHeight;
					Rectangle clientRectangle = new Rectangle(left, top, right - left, bottom - top);
					clientRectangle.Intersect(r);

					string text = GetLineText(lineIndex);
                    if (text != null && clientRectangle.Width > 0 && clientRectangle.Height > 0)
                    {
                        // A new provider is made for each line because it keeps its position along
                        // that line.
                        ICharacterFormatProvider formatter = new LineFormatProvider(text, lineIndex, this);
                        m_OurGraphics.DrawGlyphs(hdc, text, formatter, xPos, yPos, m_intLineHeight, clientRectangle, DrawToEdge);
                    }
				}
			}
			finally
			{
				if (hdc != IntPtr.Zero)
					g.ReleaseHdc(hdc);
			}
			g.ResetClip();
		}
		
		/// <summary>
		/// The measured window is four pages of lines. The layout and scroll ranges are then
		/// rebuilt in the required order, and the caret is moved to its new screen point.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (this.ActiveControl != null)
			{
				this.ActiveControl = null;
			}
			m_iAttributesDrawn = (Height / m_intLineHeight) * 4;
			CalculateLayout();
			SetupScrollBars();

			SyncCaret();
		}
		

		/// <summary>
		/// Ctrl+C copies, Ctrl+A selects all and Ctrl+F opens find. Every key still reaches the
		/// base handler.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.C:
						Copy();
						break;
					case Keys.A:
						SelectAll();
						break;
					case Keys.B:
						break;
					case Keys.F:
						Find();
						break;
					default:
						break;
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Arrows, paging, Home and End are handled here so the control keeps them, and returning
		/// true stops the form from using them to move focus. Shift extends the selection. Ctrl+Up
		/// and Ctrl+Down scroll without moving the caret.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
            bool extendSelection = (keyData & Keys.Shift) == Keys.Shift;

			if ((keyData & Keys.Control) == Keys.Control)
			{
				switch (keyData & Keys.KeyCode)
				{
					case Keys.Down:
                        ScrollToLine(m_topLineIndex + 1);
						return true;
					case Keys.Up:
                        ScrollToLine(m_topLineIndex - 1);
						return true;
					case Keys.Left:
						MoveDBWordLeft(extendSelection);
						return true;
					case Keys.Right:
						MoveDBWordRight(extendSelection);
						return true;
					case Keys.Home:
                        MoveToLine(0, 0, extendSelection);
						return true;
					case Keys.End:
						string line = GetLineText(LineCount - 1);
						if (line != null)
							MoveToLine(LineCount - 1, line.Length, extendSelection);
						return true;
				}
			}
			else
			{
				switch (keyData & Keys.KeyCode)
				{
					case Keys.Down:
						if (m_CaretLineIndex < LineCount - 1)
                            MoveToLine(m_CaretLineIndex + 1, m_CaretCharIndex, extendSelection);
						return true;
					// Page Down scrolls one page, then moves the caret down one page. When that
					// would pass the last line, the caret goes to the end of the last line.
					case Keys.Next:
                        ScrollToLine(m_topLineIndex + NumberOfLinesOnPage);
                        int bottomLine = m_CaretLineIndex + NumberOfLinesOnPage;
                        if (bottomLine < LineCount)
                            MoveToLine(bottomLine, m_CaretCharIndex, extendSelection);
						else 
						{
							MoveToLine(LineCount-1, m_CaretCharIndex, extendSelection);
						    string lastline = GetLineText(LineCount - 1);
						    if (lastline != null)
							    MoveToChar(lastline.Length, extendSelection);
						}
						return true;
					case Keys.Up:
						if (m_CaretLineIndex > 0)
							MoveToLine(m_CaretLineIndex - 1, m_CaretCharIndex, extendSelection);
						return true;
					// Page Up near the top puts the caret at the start of the first line.
					case Keys.Prior:
                        ScrollToLine(m_topLineIndex - NumberOfLinesOnPage);
						int topLine = m_CaretLineIndex - NumberOfLinesOnPage;
						if (topLine >= 0)
                            MoveToLine(topLine, m_CaretCharIndex, extendSelection);
						else 
							MoveToLine(0, 0, extendSelection);
						return true;
                    // Left and Right stay on the current line, clamping at column 0 and at the
                    // line length.
                    case Keys.Left:
						string lineText = GetLineText(m_CaretLineIndex);
						if (lineText != null)
						{
							if (lineText.Length > 0)
							{
								int leftCharIndex = m_CaretCharIndex - 1;
								if (leftCharIndex < 0)
									leftCharIndex = 0;
								MoveToChar(leftCharIndex, extendSelection);
							}
						}
						return true;
                    case Keys.Right:
						string line1 = GetLineText(m_CaretLineIndex);
						if (line1 != null && line1.Length > 0)
						{
							int rightCharIndex = m_CaretCharIndex + 1;
							if (rightCharIndex > line1.Length)
								rightCharIndex = line1.Length;
                            MoveToChar(rightCharIndex, extendSelection);
						}
						return true;
					case Keys.Home:
                        MoveToChar(0, extendSelection);
						return true;
					case Keys.End:
						string line2 = GetLineText(m_CaretLineIndex);
						if (line2 != null)
							MoveToChar(line2.Length, extendSelection);
						return true;
				}
			}
			
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Skips whitespace to the left, then the word, then steps forward one to that word's first
		/// character. Example: in "select  name" with the caret at 12, the walk stops at the space
		/// at 7 and returns 8. Reaching the start of the line gives 0.
		/// </summary>
		private void MoveDBWordLeft(bool extendSelection)
		{
			string lineText = GetLineText(m_CaretLineIndex);
			if (lineText == null)
				return;
			int newIndex = m_CaretCharIndex - 1;
			while (newIndex >= 0 && Char.IsWhiteSpace(lineText[newIndex]))
				--newIndex;
			while (newIndex >= 0 && !Char.IsWhiteSpace(lineText[newIndex]))
				--newIndex;
			if (newIndex >= 0)
				++newIndex;
			
			if (newIndex < 0)
				newIndex = 0;
			if (newIndex > lineText.Length)
				newIndex = lineText.Length;
			MoveToChar(newIndex, extendSelection);
		}

		/// <summary>
		/// Skips whitespace, then the word, then the whitespace after it, so the caret lands on the
		/// next word or at the end of the line. Example: from 0 in "select  name" it stops at 8.
		/// </summary>
		private void MoveDBWordRight(bool extendSelection)
		{
			string lineText = GetLineText(m_CaretLineIndex);
			if (lineText == null)
				return;
			int newIndex = m_CaretCharIndex;
			while (newIndex < lineText.Length && Char.IsWhiteSpace(lineText[newIndex]))
				++newIndex;
			while (newIndex < lineText.Length && !Char.IsWhiteSpace(lineText[newIndex]))
				++newIndex;
			while (newIndex < lineText.Length && Char.IsWhiteSpace(lineText[newIndex]))
				++newIndex;
			if (newIndex > lineText.Length)
				newIndex = lineText.Length;
			MoveToChar(newIndex, extendSelection);
		}

		/// <summary>
		/// Line numbers outside 0 to LineCount - 1 are ignored. If no line is found the caret is
		/// disabled; otherwise the caret and selection are updated through SetCaretPosition.
		/// </summary>
		public virtual void MoveToLine(int lineNumber, int charPosition, bool extendSelection)
		{
			if (lineNumber < 0 || lineNumber >= LineCount)
                return;

			string text = GetLineText(lineNumber);
			if (text == null)
			{
                // When the target line is null, searches in the direction of travel. The first
                // time it hits either end of the document it reverses once, and the second time it
                // stops.
                bool bLine0orMore = m_CaretLineIndex < lineNumber;
                bool bFirstTry = true;
                while (lineNumber >= 0 && lineNumber < LineCount)
				{
					text = GetLineText(lineNumber);
					if (text != null)
						break;
                    if (!bLine0orMore && lineNumber <= 0)
                    {
                        if (!bFirstTry)
                            break;
                        bLine0orMore = true;
                        bFirstTry = false;
                    }
                    else if (bLine0orMore && lineNumber >= LineCount - 1)
                    {
                        if (!bFirstTry)
                            break;
                        bLine0orMore = false;
                        bFirstTry = false;
                    }
                    if (bLine0orMore)
						++lineNumber;
					else
						--lineNumber;
				}
			}
			if (text != null)
			{
				// The column comes from the text element enumerator rather than straight from
				// charPosition. Example: Down from column 20 onto a 5-character line never breaks
				// out of the loop, so the caret goes to 5. An empty line gives 0.
				TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator(text);
				int newCharPosition = -1;
				while (enumerator.MoveNext())
				{
					newCharPosition = enumerator.ElementIndex;
					if (enumerator.ElementIndex >= charPosition)
						break;
				}
				// The column becomes text.Length whenever no element follows the one where the
				// loop stopped.
				if (!enumerator.MoveNext())
					newCharPosition = text.Length;

                SetCaretPosition(lineNumber, newCharPosition, extendSelection);
			}
			else
				DisableCaret();
		}

		/// <summary>
		/// Keeps the current line and does not clamp; each caller clamps the column first.
		/// </summary>
		public virtual void MoveToChar(int charIndex, bool extendSelection)
		{
			SetCaretPosition(m_CaretLineIndex, charIndex, extendSelection);
		}

		/// <summary>
		/// Stores the caret, updates the selection, measures the caret's X with the painter,
		/// scrolls the caret into view and moves the Win32 caret.
		/// </summary>
		private void SetCaretPosition(int lineIndex, int charIndex, bool extendSelection)
		{
			string lineText = GetLineText(lineIndex);
			if (lineText == null)
			{
				this.DisableCaret();
				m_CaretLineIndex = 0;
				m_CaretCharIndex = 0;
				m_OldCaretPosition = new Point(0, m_CaretLineIndex * m_intLineHeight);
			}
			else
			{
				this.EnableCaret();
				m_CaretLineIndex = lineIndex;
				m_CaretCharIndex = charIndex;
                StoreNewKeyboardSelection(extendSelection);
				using (Graphics graphics = Graphics.FromHwnd(Handle))
				{
					IntPtr hdc = IntPtr.Zero;
					try
					{
						hdc = graphics.GetHdc();
						int x = m_OurGraphics.MeasureTextStringToCharIndex(hdc, lineText, m_CaretCharIndex);
						m_OldCaretPosition = new Point(x, m_CaretLineIndex * m_intLineHeight);
					}
					finally
					{
						graphics.ReleaseHdc(hdc);
					}
				}
			}

			AdjustScrollPosition();

			SyncCaret();
		}

		/// <summary>
		/// Vertically, a caret above the top line becomes the top line, and a caret below the
		/// second-to-last visible line becomes the last line of the page. Horizontally, a caret
		/// outside the view is scrolled so it lands a quarter or three quarters of the way across.
		/// Example: canvas width 400 and caret X 1000 give offset 900, clamped to the bar's range.
		/// </summary>
		private void AdjustScrollPosition()
		{
			if (m_CaretLineIndex < m_topLineIndex)
				ScrollToLine(m_CaretLineIndex);
			if (m_CaretLineIndex > m_bottomLineIndex - 1)
				ScrollToLine(m_CaretLineIndex - (NumberOfLinesOnPage - 1));

			if (!m_rctView.Contains(VirtualToScreenX(m_OldCaretPosition.X), VirtualToScreenY(m_CaretLineIndex * m_intLineHeight)))
			{
				int newCanvasX;
				if (m_OldCaretPosition.X < m_rctView.X)
					newCanvasX = m_OldCaretPosition.X - m_rctView.Width / 4 * 3;
				else
					newCanvasX = m_OldCaretPosition.X - m_rctCanvas.Width / 4;

				if (newCanvasX < 0)
					m_HScrollBar.Value = 0;
				else if (newCanvasX < m_HScrollBar.Maximum - m_HScrollBar.LargeChange + 1)
					m_HScrollBar.Value = newCanvasX;
				else
					m_HScrollBar.Value = m_HScrollBar.Maximum - m_HScrollBar.LargeChange + 1;
			}
		}

		/// <summary>
		/// Converts the point to document pixels, clamps negative values to 0 and rows past the end
		/// to the last line. The painter returns the column under X and that column's left edge,
		/// and the caret Y snaps to the top of its line.
		/// </summary>
		private void SetCaretPositionByMouse(int x, int y, bool extendSelection)
		{
			x = ScreenToVirtualX(x);
			y = ScreenToVirtualY(y);

			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;
			if (m_intLineHeight > 0)
			{
				int lineNumber = y / m_intLineHeight;
				if (lineNumber >= LineCount)
					lineNumber = LineCount - 1;
				int lineY = lineNumber * m_intLineHeight;
				string text = GetLineText(lineNumber);
				if (text == null)
					return;
				int lineX;
				int charIndex;
				using (Graphics graphics = Graphics.FromHwnd(Handle))
				{
					IntPtr hdc = IntPtr.Zero;
					try
					{
						hdc = graphics.GetHdc();
						m_OurGraphics.MeasureTextStringAtPosition(hdc, text, x, out lineX, out charIndex);
					}
					finally
					{
						graphics.ReleaseHdc(hdc);
					}
				}
				
				EnableCaret();
                
                // The selection is stored after scrolling, so its invalidation rectangle uses the
                // new canvas offset.
                m_CaretLineIndex = lineNumber;
				m_CaretCharIndex = charIndex;
				m_OldCaretPosition = new Point(lineX, lineY);

				AdjustScrollPosition();
                
				StoreNewKeyboardSelection(extendSelection);											
				SyncCaret();
			}
		}

        /// <summary>
        /// The selection end always follows the caret. The anchor moves with it unless the
        /// selection is being extended.
        /// </summary>
        private void StoreNewKeyboardSelection(bool extendSelection)
        {
            int oldSelectionStartLineNumber = m_intSelectionStartLineNumber;
            int oldSelectionEndLineNumber = m_intSelectionEndLineNumber;
            long oldSelectionStart = m_lSelectionStart;
            long oldSelectionEnd = m_lSelectionEnd;

            m_lSelectionEnd = GetCharOffset(m_CaretLineIndex, m_CaretCharIndex);
            m_intSelectionEndLineNumber = m_CaretLineIndex;

            if (!extendSelection)
            {
                m_lSelectionStart = m_lSelectionEnd;
                m_intSelectionStartLineNumber = m_intSelectionEndLineNumber;
            }

            //see if the selection changed
            if (oldSelectionStart != m_lSelectionStart || oldSelectionEnd != m_lSelectionEnd)
            {
                //see if the selection wasn't empty last time
                if (oldSelectionStart != oldSelectionEnd || m_lSelectionStart != m_lSelectionEnd)
                {
                    //rectangle must be invalidated - remain true to extendSelection supported by mouse and keyboard
                    int minLineNumber = Math.Min(Math.Min(oldSelectionStartLineNumber, oldSelectionEndLineNumber), Math.Min(m_intSelectionStartLineNumber, m_intSelectionEndLineNumber));
                    int maxLineNumber = Math.Max(Math.Max(oldSelectionStartLineNumber, oldSelectionEndLineNumber), Math.Max(m_intSelectionStartLineNumber, m_intSelectionEndLineNumber)) + 1;

                    Rectangle invalidateRect = new Rectangle(VirtualToScreenX(0), VirtualToScreenY(minLineNumber * m_intLineHeight),
                        m_maxWidth, (maxLineNumber - minLineNumber) * m_intLineHeight);
                    invalidateRect.Intersect(m_rctView);
                    Invalidate(invalidateRect);
                }
            }
        }

        /// <summary>
        /// Gives the painter runs of characters along one line that share a foreground colour,
        /// background colour and selected state. A character counts as selected when its absolute
        /// offset is at least the lower selection offset and below the higher one.
        /// </summary>
        private class LineFormatProvider: ICharacterFormatProvider
        {
            private BaseTextBox m_baseTextBox;
            private long charIndexOffset;
            private int lineIndex;
            private string lineText;
            private int charIndex;

            public CharacterFormat CurrentFormat
            {
                get { return currentFormat; }
            }

            public LineFormatProvider(string line, int lineIndex, BaseTextBox baseTextBox)
            {
                m_baseTextBox = baseTextBox;
                charIndexOffset = m_baseTextBox.GetStartIndexOfLine(lineIndex);
                this.lineIndex = lineIndex;
                lineText = line;
                charIndex = 0;
                currentFormat = new CharacterFormat();
            }

            /// <summary>
            /// Jumping to a column makes the next GetNextFormat report the format at that column at
            /// once.
            /// </summary>
            public void MoveTo(int charIndex)
            {
                moved = true;
                this.charIndex = charIndex;
            }

            private bool moved = true;
            CharacterFormat currentFormat;
            
            /// <summary>
            /// Returns false once the position is past the line's end or past maxChar. Otherwise it
            /// returns true with CurrentFormat holding the run that starts at the current position.
            /// </summary>
            public bool GetNextFormat(int maxChar)
            {
                if (charIndex >= lineText.Length || charIndex > maxChar)
                    return false;

                // Right after a move, the format of the current character is reported directly,
                // without comparing it with the previous run.
                if (moved)
                {
                    moved = false;
                    long charIndex2 = charIndex + charIndexOffset;
                    currentFormat.Start = charIndex;
                    currentFormat.ForeColor = m_baseTextBox.GetColourOfCharacter(charIndex2);
                    currentFormat.BackColor = m_baseTextBox.GetBackColourOfCharacter(charIndex2, this.lineIndex);
                    currentFormat.Selected = (charIndex2 >= (m_baseTextBox.m_lSelectionStart < m_baseTextBox.m_lSelectionEnd ? m_baseTextBox.m_lSelectionStart : m_baseTextBox.m_lSelectionEnd))
                        && (charIndex2 < (m_baseTextBox.m_lSelectionStart < m_baseTextBox.m_lSelectionEnd ? m_baseTextBox.m_lSelectionEnd : m_baseTextBox.m_lSelectionStart));

                    return true;
                }

                // Steps one character at a time until the foreground colour, background colour or
                // selected state changes, and reports that character as the start of a new run.
                for (;;)
                {
                    charIndex++;

                    if (charIndex >= lineText.Length)
                        return false;

                    long charIndex2 = charIndex + charIndexOffset;
                    Color foreColour = m_baseTextBox.GetColourOfCharacter(charIndex2);
                    Color backColour = m_baseTextBox.GetBackColourOfCharacter(charIndex2, this.lineIndex);

                    bool selected = false;
                    if (charIndex2 >= (m_baseTextBox.m_lSelectionStart < m_baseTextBox.m_lSelectionEnd ? m_baseTextBox.m_lSelectionStart : m_baseTextBox.m_lSelectionEnd))
                        if (charIndex2 < (m_baseTextBox.m_lSelectionStart < m_baseTextBox.m_lSelectionEnd ? m_baseTextBox.m_lSelectionEnd : m_baseTextBox.m_lSelectionStart))
                            selected = true;

                    if (currentFormat.ForeColor != foreColour || currentFormat.BackColor != backColour || currentFormat.Selected != selected)
                    {
                        currentFormat.Start = charIndex;
                        currentFormat.BackColor = backColour;
                        currentFormat.ForeColor = foreColour;
                        currentFormat.Selected = selected;
                        return true;
                    }

                    // The walk stops at maxChar, so nothing past the painter's limit is looked up.
                    if (charIndex == maxChar)
                        return false;
                }
            }
        }


        /// <summary>
        /// Each notch scrolls by the system's lines-per-notch setting, whatever the size of
        /// e.Delta. When the vertical bar is disabled, the event goes straight to the base class.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
			if (m_VScrollBar.Enabled == false)
			{
				base.OnMouseWheel (e);
				return;		//don't want to scroll the scroll bars off the screen!
			}

            int lineScroll = SystemInformation.MouseWheelScrollLines;
            if (e.Delta < 0)
            {
                ScrollToLine(m_topLineIndex + lineScroll);
            }
            else
            {
                ScrollToLine(m_topLineIndex - lineScroll);
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Takes focus, then handles only clicks inside the view. A left click moves the caret
        /// (Shift extends the selection) and starts a drag; a right click opens the context menu.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Focused == false)
                Focus();

            if (m_rctView.Contains(new Point(e.X, e.Y)))
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (ActiveControl != null)
                    {
                        ActiveControl = null;
                        ShowCaret();
                    }

                    if (m_rctView.Contains(e.X, e.Y))
                    {
                        SetCaretPositionByMouse(e.X, e.Y, (ModifierKeys & Keys.Shift) == Keys.Shift);
                        m_bMouseDown = true;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    m_RightClickContextMenu.Show(this, new Point(e.X, e.Y));
                }
            }
        }

        /// <summary>
        /// The painter gets the new font first, because CalculateLayout measures the line height
        /// through it. The caret is then recreated at the new height.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            m_OurGraphics.Font = Font;
            m_iAttributesDrawn = (Height / m_intLineHeight) * 4;
            CalculateLayout();
            SetupScrollBars();
            this.Refresh();

            this.HideCaret();
            this.ShowCaret();
            // Passes true so the selection anchor stays while the caret's X is measured again in
            // the new font.
            SetCaretPosition(m_CaretLineIndex, m_CaretCharIndex, true);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_bMouseDown = false;
                m_tmrAutoScroll.Enabled = false;
            }
        }

        /// <summary>
        /// While the left button is held after a press inside the view, each move extends the
        /// selection. Otherwise only the cursor shape changes, to an I-beam over the view and an
        /// arrow elsewhere.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left & m_bMouseDown)
            {
                SetCaretPositionByMouse(e.X, e.Y, true);
                // The timer runs only while the pointer is outside the control, so each tick keeps
                // extending the selection and scrolling.
                if (e.Y < 0 || e.Y > this.Height || e.X < 0 || e.X > this.Width)
                    m_tmrAutoScroll.Enabled = true;
                else
                    m_tmrAutoScroll.Enabled = false;

                return;
            }

            if (e.X < m_rctView.X || e.X > m_rctView.Right)
            {
                if (this.Cursor != Cursors.Arrow)
                    Cursor = Cursors.Arrow;
            }
            else
            {
                if (this.Cursor != Cursors.IBeam)
                    Cursor = Cursors.IBeam;
            }
        }

        /// <summary>
        /// Runs after the mouse press has placed the caret. If the character before the caret is
        /// whitespace, the selection extends to the next word. Otherwise the caret jumps to the
        /// start of the word and the selection runs to the start of the following word.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            string line = GetLineText(m_CaretLineIndex);
            if (line != null && m_CaretCharIndex > 0 && m_CaretCharIndex - 2 < line.Length && Char.IsWhiteSpace(line[m_CaretCharIndex - 1]))
            {
                MoveDBWordRight(true);
            }
            else
            {
                MoveDBWordLeft(false);
                MoveDBWordRight(true);
            }
        }

        /// <summary>
        /// Reads the current pointer position and places the caret there again.
        /// AdjustScrollPosition then scrolls toward the pointer.
        /// </summary>
        private void m_tmrAutoScroll_Tick(object sender, EventArgs e)
        {
            Point mousePos = PointToClient(Cursor.Position);
            SetCaretPositionByMouse(mousePos.X, mousePos.Y, true);
        }
		
		/// <summary>
		/// Disposes the designer container and the find form along with the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
                if (components != null)
                {
                    components.Dispose();
				}
				if (m_findWindow != null)
                {
					m_findWindow.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
        /// <summary> 
        /// Method for designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BaseTextBox));
            this.m_HScrollBar = new System.Windows.Forms.HScrollBar();
            this.m_VScrollBar = new System.Windows.Forms.VScrollBar();
            this.m_tmrAutoScroll = new System.Windows.Forms.Timer(this.components);
            this.m_RightClickContextMenu = new System.Windows.Forms.ContextMenu();
            this.CopyMenuItem = new System.Windows.Forms.MenuItem();
            this.SelectAllMenuItem = new System.Windows.Forms.MenuItem();
            this.m_FindMenuItem = new System.Windows.Forms.MenuItem();
            this.m_BottomCornerPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // m_HScrollBar
            // 
            this.m_HScrollBar.AccessibleDescription = resources.GetString("hScrollBar1.AccessibleDescription");
            this.m_HScrollBar.AccessibleName = resources.GetString("hScrollBar1.AccessibleName");
            this.m_HScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("hScrollBar1.Anchor")));
            this.m_HScrollBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("hScrollBar1.BackgroundImage")));
            this.m_HScrollBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_HScrollBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("hScrollBar1.Dock")));
            this.m_HScrollBar.Enabled = ((bool)(resources.GetObject("hScrollBar1.Enabled")));
            this.m_HScrollBar.Font = ((System.Drawing.Font)(resources.GetObject("hScrollBar1.Font")));
            this.m_HScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("hScrollBar1.ImeMode")));
            this.m_HScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("hScrollBar1.Location")));
            this.m_HScrollBar.Name = "hScrollBar1";
            this.m_HScrollBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("hScrollBar1.RightToLeft")));
            this.m_HScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("hScrollBar1.Size")));
            this.m_HScrollBar.TabIndex = ((int)(resources.GetObject("hScrollBar1.TabIndex")));
            this.m_HScrollBar.Visible = ((bool)(resources.GetObject("hScrollBar1.Visible")));
            this.m_HScrollBar.ValueChanged += new System.EventHandler(this.m_HScrollBar_ValueChanged);
            // 
            // m_VScrollBar
            // 
            this.m_VScrollBar.AccessibleDescription = resources.GetString("vScrollBar1.AccessibleDescription");
            this.m_VScrollBar.AccessibleName = resources.GetString("vScrollBar1.AccessibleName");
            this.m_VScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("vScrollBar1.Anchor")));
            this.m_VScrollBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("vScrollBar1.BackgroundImage")));
            this.m_VScrollBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_VScrollBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("vScrollBar1.Dock")));
            this.m_VScrollBar.Enabled = ((bool)(resources.GetObject("vScrollBar1.Enabled")));
            this.m_VScrollBar.Font = ((System.Drawing.Font)(resources.GetObject("vScrollBar1.Font")));
            this.m_VScrollBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("vScrollBar1.ImeMode")));
            this.m_VScrollBar.Location = ((System.Drawing.Point)(resources.GetObject("vScrollBar1.Location")));
            this.m_VScrollBar.Name = "vScrollBar1";
            this.m_VScrollBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("vScrollBar1.RightToLeft")));
            this.m_VScrollBar.Size = ((System.Drawing.Size)(resources.GetObject("vScrollBar1.Size")));
            this.m_VScrollBar.TabIndex = ((int)(resources.GetObject("vScrollBar1.TabIndex")));
            this.m_VScrollBar.Visible = ((bool)(resources.GetObject("vScrollBar1.Visible")));
            this.m_VScrollBar.ValueChanged += new System.EventHandler(this.m_VScrollBar_ValueChanged);
            // 
            // m_tmrAutoScroll
            // 
            this.m_tmrAutoScroll.Tick += new System.EventHandler(this.m_tmrAutoScroll_Tick);
            // 
            // m_RightClickContextMenu
            // 
            this.m_RightClickContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.CopyMenuItem,
            this.SelectAllMenuItem,
            this.m_FindMenuItem});
            this.m_RightClickContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_RightClickContextMenu.RightToLeft")));
            this.m_RightClickContextMenu.Popup += new System.EventHandler(this.m_RightClickContextMenu_Popup);
            // 
            // CopyMenuItem
            // 
            this.CopyMenuItem.Enabled = ((bool)(resources.GetObject("CopyMenuItem.Enabled")));
            this.CopyMenuItem.Index = 0;
            this.CopyMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("CopyMenuItem.Shortcut")));
            this.CopyMenuItem.ShowShortcut = ((bool)(resources.GetObject("CopyMenuItem.ShowShortcut")));
            this.CopyMenuItem.Text = resources.GetString("CopyMenuItem.Text");
            this.CopyMenuItem.Visible = ((bool)(resources.GetObject("CopyMenuItem.Visible")));
            this.CopyMenuItem.Click += new System.EventHandler(this.m_intRightClickCopyMenu_Click);
            // 
            // SelectAllMenuItem
            // 
            this.SelectAllMenuItem.Enabled = ((bool)(resources.GetObject("SelectAllMenuItem.Enabled")));
            this.SelectAllMenuItem.Index = 1;
            this.SelectAllMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("SelectAllMenuItem.Shortcut")));
            this.SelectAllMenuItem.ShowShortcut = ((bool)(resources.GetObject("SelectAllMenuItem.ShowShortcut")));
            this.SelectAllMenuItem.Text = resources.GetString("SelectAllMenuItem.Text");
            this.SelectAllMenuItem.Visible = ((bool)(resources.GetObject("SelectAllMenuItem.Visible")));
            this.SelectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // m_FindMenuItem
            // 
            this.m_FindMenuItem.Enabled = ((bool)(resources.GetObject("FindMenuItem.Enabled")));
            this.m_FindMenuItem.Index = 2;
            this.m_FindMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("FindMenuItem.Shortcut")));
            this.m_FindMenuItem.ShowShortcut = ((bool)(resources.GetObject("FindMenuItem.ShowShortcut")));
            this.m_FindMenuItem.Text = resources.GetString("FindMenuItem.Text");
            this.m_FindMenuItem.Visible = ((bool)(resources.GetObject("FindMenuItem.Visible")));
            this.m_FindMenuItem.Click += new System.EventHandler(this.m_FindMenuItem_Click);
            // 
            // m_BottomCornerPanel
            // 
            this.m_BottomCornerPanel.AccessibleDescription = resources.GetString("m_BottomCornerPanel.AccessibleDescription");
            this.m_BottomCornerPanel.AccessibleName = resources.GetString("m_BottomCornerPanel.AccessibleName");
            this.m_BottomCornerPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_BottomCornerPanel.Anchor")));
            this.m_BottomCornerPanel.AutoScroll = ((bool)(resources.GetObject("m_BottomCornerPanel.AutoScroll")));
            this.m_BottomCornerPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_BottomCornerPanel.AutoScrollMargin")));
            this.m_BottomCornerPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_BottomCornerPanel.AutoScrollMinSize")));
            this.m_BottomCornerPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_BottomCornerPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_BottomCornerPanel.BackgroundImage")));
            this.m_BottomCornerPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.m_BottomCornerPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_BottomCornerPanel.Dock")));
            this.m_BottomCornerPanel.Enabled = ((bool)(resources.GetObject("m_BottomCornerPanel.Enabled")));
            this.m_BottomCornerPanel.Font = ((System.Drawing.Font)(resources.GetObject("m_BottomCornerPanel.Font")));
            this.m_BottomCornerPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_BottomCornerPanel.ImeMode")));
            this.m_BottomCornerPanel.Location = ((System.Drawing.Point)(resources.GetObject("m_BottomCornerPanel.Location")));
            this.m_BottomCornerPanel.Name = "m_BottomCornerPanel";
            this.m_BottomCornerPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_BottomCornerPanel.RightToLeft")));
            this.m_BottomCornerPanel.Size = ((System.Drawing.Size)(resources.GetObject("m_BottomCornerPanel.Size")));
            this.m_BottomCornerPanel.TabIndex = ((int)(resources.GetObject("m_BottomCornerPanel.TabIndex")));
            this.m_BottomCornerPanel.Text = resources.GetString("m_BottomCornerPanel.Text");
            this.m_BottomCornerPanel.Visible = ((bool)(resources.GetObject("m_BottomCornerPanel.Visible")));
            // 
            // BaseTextBox
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.m_BottomCornerPanel);
            this.Controls.Add(this.m_VScrollBar);
            this.Controls.Add(this.m_HScrollBar);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "BaseTextBox";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);

        }
		#endregion

        #region Event handlers for managing layout

        private void m_VScrollBar_ValueChanged(object sender, EventArgs e)
        {
            m_topLineIndex = m_VScrollBar.Value / m_intLineHeight;
            CalculateLayout();
            SetupScrollBars();
            this.Refresh();
			SyncCaret();
            OnScrolled(EventArgs.Empty);
        }

        /// <summary>
        /// The left offset is the pixel Value itself.
        /// </summary>
        private void m_HScrollBar_ValueChanged(object sender, EventArgs e)
        {
            m_leftOffset = m_HScrollBar.Value;
            CalculateLayout();
            SetupScrollBars();
            this.Refresh();
			SyncCaret();
            OnScrolled(EventArgs.Empty);
		}
		#endregion

        #region Event Handlers for the context menu

        private void m_intRightClickCopyMenu_Click(object sender, System.EventArgs e)
        {
            Copy();
        }

        private void SelectAllMenuItem_Click(object sender, System.EventArgs e)
        {
            SelectAll();
        }

        private void m_FindMenuItem_Click(object sender, EventArgs e)
        {
            Find();
        }

        /// <summary>
        /// Searches line by line from the caret line in the direction chosen on the find form. When
        /// case is ignored, both the search text and each line are lowercased.
        /// </summary>
        private void FindDialogSearchClick(object sender, EventArgs e)
        {
            bool matchCase = m_findWindow.CaseSensitive;
            string findText;
            if (matchCase)
            {
                findText = m_findWindow.FindText;
            }
            else
            {
                findText = m_findWindow.FindText.ToLower();
            }

            int lineStep;
            if (m_findWindow.FindDown)
            {
                lineStep = 1;
            }
            else
            {
                lineStep = -1;
            }

            // A match is selected from its start to its end, which leaves the caret at the end of
            // the match. A forward search from the caret therefore begins after the previous
            // match.
            int lineNumber = m_CaretLineIndex;

            while (lineNumber < LineCount && lineNumber >= 0)
            {
                string lineString = GetLineText(lineNumber);
                if (lineString != null)
                {
                    if (!matchCase)
                    {
                        lineString = lineString.ToLower();
                    }

                    int startSearchIndex = 0;
                    if (m_CaretLineIndex == lineNumber)
                    {
                        startSearchIndex = m_CaretCharIndex;
                    }

                    int findIndex;
                    if (lineStep > 0)
                    {
                        findIndex = lineString.IndexOf(findText, startSearchIndex);
                    }
                    else
                    {
						// Backward on the caret line, only the text before the caret column minus
						// the match length minus one is searched, so the match just selected is
						// not found again.
						if (m_CaretLineIndex == lineNumber)
						{
							if (startSearchIndex >= findText.Length + 1)
							{
								findIndex = lineString.LastIndexOf(findText, startSearchIndex - findText.Length - 1);
							}
							else
							{
								findIndex = -1;
							}
						}
						else
						{
							findIndex = lineString.LastIndexOf(findText);
						}
                    }

                    if (findIndex >= 0)
                    {
                        MoveToLine(lineNumber, findIndex, false);
                        MoveToChar(findIndex + findText.Length, true);
                        return;
                    }
                }
                lineNumber += lineStep;
            }

            // The message box is owned by the find form and shown only after every line in that
            // direction has been checked.
            MessageBox.Show(this.m_findWindow, "The specified text was not found", "Find", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Copy is enabled only when the two selection offsets differ.
        /// </summary>
        private void m_RightClickContextMenu_Popup(object sender, EventArgs e)
        {
            CopyMenuItem.Enabled = m_lSelectionStart != m_lSelectionEnd;
        }

        #endregion
    }
}
