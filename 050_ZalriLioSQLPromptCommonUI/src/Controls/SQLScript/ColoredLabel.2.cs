/*
 * Draws lines of formatted text from an IFormattedTextProvider in a scrollable control where text
 * can optionally be selected. CalculateLayout measures the line height and the widest nearby line
 * through UniscribeTextHandler and decides which scrollbars to show. It also sets the screen and
 * virtual viewports, which the coordinate conversions and OnPaint depend on. Mouse presses and
 * drags go through UpdateCaret, which maps a point to a line and character, scrolls the caret into
 * view and moves the selection ends that OnPaint highlights and Copy reads. Scrollbar value
 * changes set the first visible line or the horizontal offset, then recompute the layout and
 * repaint.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
	public class ColoredLabel : UserControl
	{
		#region Interfaces

		public class DefaultFormatProvider : IFormattedTextProvider
		{
			/// <summary>
			/// Yields a single run in window text on white. The run starts at the position set by
			/// MoveTo and covers everything up to the maxChar the caller passes.
			/// </summary>
			private class DefaultCharacterFormatProvider : ICharacterFormatProvider
			{
				private CharacterFormat _currentFormat;
				private int _pos;

				public CharacterFormat CurrentFormat => _currentFormat;

				public DefaultCharacterFormatProvider()
				{
					_currentFormat = new CharacterFormat(0, SystemColors.WindowText, Color.White);
					_pos = 0;
				}

				public void MoveTo(int charIndex)
				{
					_pos = charIndex;
				}

				/// <summary>
				/// Only one run is returned per position. After MoveTo(2), GetNextFormat(5) gives a
				/// run starting at 2 and moves the position to 5, so the next call returns false.
				/// </summary>
				public bool GetNextFormat(int maxChar)
				{
					if (_pos >= maxChar)
					{
						return false;
					}
					_currentFormat.Start = _pos;
					_pos = maxChar;
					return true;
				}
			}

			public int GetLineCount()
			{
				return 99999;
			}

			public string GetLineText(int lineIndex)
			{
				return lineIndex.ToString("00000");
			}

			public ICharacterFormatProvider GetFormatProvider(int lineIndex)
			{
				return new DefaultCharacterFormatProvider();
			}
		}

		/// <summary>
		/// Used when null is assigned. It reports zero lines and null text, which the paint, caret
		/// and copy loops skip or stop on.
		/// </summary>
		private class EmptyFormatProvider : IFormattedTextProvider
		{
			public int GetLineCount()
			{
				return 0;
			}

			public string GetLineText(int lineIndex)
			{
				return null;
			}

			public ICharacterFormatProvider GetFormatProvider(int lineIndex)
			{
				return null;
			}
		}

		public IFormattedTextProvider FormattedTextProvider
		{
			get
			{
				return _formattedTextProvider;
			}
			[SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "Can be null to clear text")]
			set
			{
				// Caret and selection indices refer to lines of the old text, so all of them go
				// back to zero; equal start and end also make HaveSelection false.
				_caretPosition = new Point(0, 0);
				_caretLineIndex = 0;
				_caretCharIndex = 0;
				_selectionStartCharIndex = 0;
				_selectionEndCharIndex = 0;
				_selectionStartLine = 0;
				_selectionEndLine = 0;
				// Replacing null means the other methods can call GetLineCount without a null
				// check.
				_formattedTextProvider = value ?? new EmptyFormatProvider();
				// If the bars were scrolled, the ValueChanged handlers reset _firstVisibleLine and
				// _virtualLeftOffset; CalculateLayout then sizes the bars for the new line count.
				vScrollBar1.Value = 0;
				hScrollBar1.Value = 0;
				CalculateLayout();
				Refresh();
			}
		}
		#endregion

        #region Data members
        /// <summary>
        /// Replaced by the measured height on each CalculateLayout; many pixel-to-line conversions
        /// divide by it.
        /// </summary>
        private int _lineHeight = 18;
        private IFormattedTextProvider _formattedTextProvider;
        private int _firstVisibleLine;
        private int _lastVisibleLine;
        private Point _caretPosition;
        private int _caretLineIndex;
        private int _caretCharIndex;
        private int _selectionStartCharIndex;
        private int _selectionEndCharIndex;
        private int _selectionStartLine;
        private int _selectionEndLine;
        private bool _mouseDown;
        private int _virtualLeftOffset;
        private int _tabWidth = 4;
        private bool _makeTextSelectable = true;
        /// <summary>
        /// Client-pixel area where text is drawn: right of the left margin and clear of any visible
        /// scrollbar. _virtualViewPort is the same size, placed in canvas coordinates at the scroll
        /// offsets.
        /// </summary>
        private Rectangle _screenViewPort;
        private Rectangle _virtualViewPort;
        private Size _virtualCanvasSize;

        // canvas width calculation
        private int _canvasWidth = -1;
        /// <summary>
        /// The widest line is measured only over a window about four page-heights tall around the
        /// first visible line, not over the whole text.
        /// </summary>
        private const int PagesPerScrollWindow = 4;
        /// <summary>
        /// Counts lines, not pixels: (Height / _lineHeight) * PagesPerScrollWindow.
        /// </summary>
        private int _scrollWindowWidth;
        private int _scrollWindowTopLine;
        private int _leftMargin;
        private bool _focusable;
        private UniscribeTextHandler _textHandler;

        /// <summary>
        /// Owns the scroll timer, so Dispose releases it.
        /// </summary>
        private IContainer components;
        private VScrollBar vScrollBar1;
        private HScrollBar hScrollBar1;
        private Panel _bottomCornerPanel;
        private Timer _scrollPositionTimer;
	    #endregion

		#region Methods

		/// <summary>
		/// The selection runs from the anchor (start) to the caret (end), and either may come first
		/// in the text.
		/// </summary>
		public bool HaveSelection => _selectionStartLine != _selectionEndLine || _selectionStartCharIndex != _selectionEndCharIndex;

	    [Category("Behavior"), Description("Lets you select text in this control"), DefaultValue(true)]
	    public bool MakeTextSelectable
	    {
	        get { return _makeTextSelectable; }
	        set { _makeTextSelectable = value; }
	    }

		[Category("Behavior"), Description("Lets you set if this control can be focused"), DefaultValue(false)]
		public bool Focusable
	    {
		    get { return _focusable; }
		    set
		    {
			    _focusable = value;
				// The Selectable style decides whether the control can take focus; the mouse
				// overrides also pass events to the base class only while this is true.
				SetStyle(ControlStyles.Selectable, value);
		    }
	    }

		public void SetTabWidth(int value)
		{
			_tabWidth = value;
		}

        /// <summary>
        /// Takes effect at the next CalculateLayout; setting it does not run one.
        /// </summary>
        public void SetLeftMargin(int value)
        {
            _leftMargin = value;
        }

		/// <summary>
		/// Counts whole lines only: a 200 px viewport with 18 px lines gives 11.
		/// </summary>
		public int NumberOfLinesOnPage => _screenViewPort.Height / _lineHeight;

		public ColoredLabel()
		{
			// A monospace font is used until OnFontChanged hands the handler the control's Font.
			var defaultFont = new Font(FontFamily.GenericMonospace, 10f);
			_textHandler = new UniscribeTextHandler(defaultFont);
			_formattedTextProvider = new DefaultFormatProvider();

			InitializeComponent();
			
			// The panel fills the square where the two scrollbars meet.
			_bottomCornerPanel.Width = vScrollBar1.Width;
			_bottomCornerPanel.Height = hScrollBar1.Height;

			// Because OnPaint draws the whole client area, double buffering and
			// all-painting-in-WM_PAINT avoid flicker between background and text.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);

			// CalculateLayout reads Handle, so the window handle is created here.
			CalculateLayout();
		}

		public void ScrollToLine(int lineNumber)
		{
			var newOffset = lineNumber * _lineHeight;

			if (newOffset < 0)
			{
				vScrollBar1.Value = 0;
				return;
			}

			if (newOffset < vScrollBar1.Maximum - vScrollBar1.LargeChange + 1)
            {
				vScrollBar1.Value = newOffset;
                return;
            }

            vScrollBar1.Value = vScrollBar1.Maximum - vScrollBar1.LargeChange + 1;
		}

		/// <summary>
		/// Each call measures again, picks the scrollbars, sets both viewports and places the bars
		/// and corner panel; it runs after every scroll, resize, font or text change.
		/// </summary>
		private void CalculateLayout()
		{
			using (var graphics = Graphics.FromHwnd(Handle))
			{
				var hdc = IntPtr.Zero;
				try
				{
					hdc = graphics.GetHdc();
					_lineHeight = _textHandler.GetLineHeight(hdc);
				}
				finally
				{
					if (hdc != IntPtr.Zero)
						graphics.ReleaseHdc(hdc);
				}
			}

			// is the vscrollbar showing?
			var lineCount = _formattedTextProvider.GetLineCount();
			// May return the cached width without measuring; see GetMaxLineWidth.
			_canvasWidth = GetMaxLineWidth();
			_virtualCanvasSize = new Size(_canvasWidth, lineCount * _lineHeight);
			// This first guess ignores the space the other scrollbar would take.
			var needsHorzScrollbar = _virtualCanvasSize.Width > Width - _leftMargin;
			var needsVertScrollbar = _virtualCanvasSize.Height > Height;

			var vScrollbarWidth = 0;
			var hScrollbarHeight = 0;
			if (needsVertScrollbar)
				vScrollbarWidth = vScrollBar1.Width;
			if (needsHorzScrollbar)
				hScrollbarHeight = hScrollBar1.Height;

			// Showing one bar shrinks the space for the other, so the need is checked again.
			// Example: 190 px of text fits a 200 px control, but once a 17 px horizontal bar is
			// needed, 183 px no longer fits and the vertical bar appears too.
			needsHorzScrollbar = _virtualCanvasSize.Width > Width - _leftMargin - vScrollbarWidth;
			needsVertScrollbar = _virtualCanvasSize.Height > Height - hScrollbarHeight;
			if (needsVertScrollbar)
				vScrollbarWidth = vScrollBar1.Width;
			if (needsHorzScrollbar)
				hScrollbarHeight = hScrollBar1.Height;

			_screenViewPort = new Rectangle(_leftMargin, 0, Width - vScrollbarWidth - _leftMargin, Height - hScrollbarHeight);

			_scrollWindowWidth = (Height / _lineHeight) * PagesPerScrollWindow;

			// The last visible line is clamped below to the last line index, so with zero lines it
			// becomes -1.
			_lastVisibleLine = _firstVisibleLine + NumberOfLinesOnPage;
			// The top is a whole number of lines, so vertical scrolling snaps to line boundaries.
			_virtualViewPort = new Rectangle(_virtualLeftOffset, (_firstVisibleLine * _lineHeight), _screenViewPort.Width, _screenViewPort.Height);

			if (_lastVisibleLine > lineCount - 1)
				_lastVisibleLine = lineCount - 1;

			// bottom corner panel
			var oldBottomCornerWidth = 0;
			var oldBottomCornerHeight = 0;
			// When both bars show, the panel's previous size is kept so the bars below can be
			// shortened to stop at the corner.
			if (needsVertScrollbar & needsHorzScrollbar)
			{
				oldBottomCornerWidth = _bottomCornerPanel.Width;
				oldBottomCornerHeight = _bottomCornerPanel.Height;
				_bottomCornerPanel.Height = hScrollBar1.Height;
				_bottomCornerPanel.Width = vScrollBar1.Width;
				_bottomCornerPanel.Top = ClientRectangle.Bottom - _bottomCornerPanel.Height;
				_bottomCornerPanel.Left = ClientRectangle.Right - _bottomCornerPanel.Width;
				_bottomCornerPanel.Visible = true;
			}
			else
			{
				_bottomCornerPanel.Visible = false;
			}

			if (needsHorzScrollbar)
			{
				hScrollBar1.Minimum = 0;
				// Maximum is the canvas width and LargeChange the viewport width, so the thumb is
				// in proportion; a viewport of 10 px or less gets LargeChange 2.
				hScrollBar1.Maximum = _virtualCanvasSize.Width;
				hScrollBar1.SmallChange = 10;
				if (_virtualViewPort.Width > 10)
					hScrollBar1.LargeChange = _virtualViewPort.Width;
				else
					hScrollBar1.LargeChange = 2;

				hScrollBar1.Top = ClientRectangle.Bottom - hScrollBar1.Height;
				hScrollBar1.Left = 0;
				hScrollBar1.Width = Width - oldBottomCornerWidth;
				hScrollBar1.Enabled = true;
				hScrollBar1.Visible = true;
			}
			else
			{
				hScrollBar1.Minimum = 0;
				// A hidden bar is reduced to a range of 0 to 1.
				hScrollBar1.Maximum = 1;
				hScrollBar1.Enabled = false;
				hScrollBar1.Visible = false;
			}

			if (needsVertScrollbar)
			{
				vScrollBar1.Minimum = 0;
				// Maximum is the total text height in pixels; LargeChange is one page of whole
				// lines unless the viewport is two lines tall or less.
				vScrollBar1.Maximum = _lineHeight * _formattedTextProvider.GetLineCount();
				vScrollBar1.SmallChange = _lineHeight;
				if (_virtualViewPort.Height > 2*_lineHeight)
					vScrollBar1.LargeChange = _lineHeight * NumberOfLinesOnPage;
				else
					vScrollBar1.LargeChange = _lineHeight;

				vScrollBar1.Top = 0;
				vScrollBar1.Height = Height - oldBottomCornerHeight;
				vScrollBar1.Left = ClientRectangle.Right - vScrollBar1.Width;
				vScrollBar1.Enabled = true;
				vScrollBar1.Visible = true;
			}
			else
			{
				vScrollBar1.Minimum = 0;
				vScrollBar1.Maximum = 1;
				vScrollBar1.Enabled = false;
				vScrollBar1.Visible = false;
			}
		}

		private int GetMaxLineWidth()
		{
	        if (_canvasWidth >= 0 && _firstVisibleLine > _scrollWindowTopLine && _lastVisibleLine < _scrollWindowTopLine + _scrollWindowWidth)
				return _canvasWidth;

			_scrollWindowTopLine = _firstVisibleLine - _scrollWindowWidth / 2;
			if (_scrollWindowTopLine < 0)
				_scrollWindowTopLine = 0;

			var max = 0;
			var scrollWindowTopline = _scrollWindowTopLine;
			var scrollWindowBottomLine = scrollWindowTopline + _scrollWindowWidth;
			var lineCount = FormattedTextProvider.GetLineCount();

			if (scrollWindowBottomLine > lineCount - 1)
				scrollWindowBottomLine = lineCount - 1;

			if (scrollWindowTopline < 0)
				scrollWindowTopline = 0;

			if (scrollWindowBottomLine > lineCount - 1)
				scrollWindowBottomLine = lineCount - 1;

			using (var graphics = Graphics.FromHwnd(Handle))
	        {
		        var hdc = IntPtr.Zero;
		        try
		        {
			        hdc = graphics.GetHdc();
			        for (var i = scrollWindowTopline; i <= scrollWindowBottomLine; ++i)
					{
						var text = FormattedTextProvider.GetLineText(i);
						if (text == null)
							continue;

						var width = _textHandler.GetLineWidth(hdc, text);

						if (width > max)
							max = width;
					}
		        }
		        finally
		        {
			        graphics.ReleaseHdc(hdc);
		        }

	        }
			// The extra line height leaves room to the right of the widest line.
			return max + _lineHeight;
		}

		/// <summary>
		/// Example: margin 20, horizontal offset 100, screen x 50 gives virtual x 130.
		/// </summary>
		protected int ScreenToVirtualX(int x)
		{
			return x - _screenViewPort.Left + _virtualViewPort.Left;
		}

		protected int ScreenToVirtualY(int y)
		{
			return y - _screenViewPort.Top + _virtualViewPort.Top;
		}
			
		protected int VirtualToScreenX(int x)
		{
			x -= _virtualViewPort.Left;
			x += _screenViewPort.Left;
			return x;
		}

		protected int VirtualToScreenY(int y)
		{
			y -= _virtualViewPort.Top;
			y += _screenViewPort.Top;
			return y;
		}

		[SuppressMessage("Microsoft.Security", "CA2123:OverrideLinkDemandsShouldBeIdenticalToBase")]
		protected override void OnPaint(PaintEventArgs e)
		{
			// An empty clip area has nothing to paint.
			if (e.ClipRectangle.Width <= 0 || e.ClipRectangle.Height <= 0)
				return;
			
			var graphics = e.Graphics;
            using (Brush backgroundBrush = new SolidBrush(BackColor))
			    graphics.FillRectangle(backgroundBrush, e.ClipRectangle);

            var paintRect = e.ClipRectangle;
			// The background fills the whole clip area, but text is clipped to the viewport, so
			// the left margin shows only the background.
			paintRect.Intersect(_screenViewPort);
        
			graphics.SetClip(paintRect);

			// Clip edges are converted to line indices; the +1 includes a line that is only partly
			// covered, and the result is clamped to the last line.
			var virtualTop = ScreenToVirtualY(paintRect.Y) / _lineHeight;
			var virtualBottom = (ScreenToVirtualY(paintRect.Bottom) / _lineHeight) + 1;
			var lineCount = _formattedTextProvider.GetLineCount();

			if (virtualTop < 0)
				virtualTop = 0;
			if (virtualBottom >= lineCount)
				virtualBottom = lineCount - 1;

			// render each line
			var hdc = IntPtr.Zero;
			try
			{
				hdc = graphics.GetHdc();
				for (var i = virtualTop; i <= virtualBottom; ++i)
				{
					// x and y are where the line starts on screen. yy equals y because the screen
					// viewport top is 0 and the virtual top is _firstVisibleLine * _lineHeight.
					// rect is the line's band trimmed to the paint area.
					var x = VirtualToScreenX(0);
					var y = VirtualToScreenY(_lineHeight * i);
					var left = _screenViewPort.X;
					var right = _screenViewPort.Right;
					var yy = (i - _firstVisibleLine) * _lineHeight;
					var yy2 = yy + _lineHeight;
					var rect = new Rectangle(left, yy, right - left, yy2 - yy);
					rect.Intersect(paintRect);

					var lineText = _formattedTextProvider.GetLineText(i);
					if (lineText == null || rect.Width <= 0 || rect.Height <= 0)
						continue;
					var formatProvider = _formattedTextProvider.GetFormatProvider(i);
					int selectionStart = -1, selectionEnd = -1;

					if (_makeTextSelectable)
					{
						if (_selectionStartLine == i && _selectionEndLine == i)
						{
							if (_selectionStartCharIndex < _selectionEndCharIndex)
							{
								selectionStart = _selectionStartCharIndex;
								selectionEnd = _selectionEndCharIndex;
							}
							else
							{
								selectionStart = _selectionEndCharIndex;
								selectionEnd = _selectionStartCharIndex;
							}
						}
						else if (_selectionStartLine == i)
						{
							if (_selectionStartLine < _selectionEndLine)
							{
								selectionStart = _selectionStartCharIndex;
								selectionEnd = lineText.Length;
							}
							else
							{
								selectionStart = 0;
								selectionEnd = _selectionStartCharIndex;
							}
						}
						else if (_selectionEndLine == i)
						{
							if (_selectionStartLine < _selectionEndLine)
							{
								selectionStart = 0;
								selectionEnd = _selectionEndCharIndex;
							}
							else
							{
								selectionStart = _selectionEndCharIndex;
								selectionEnd = lineText.Length;
							}
						}
						else if (i > _selectionStartLine && i < _selectionEndLine ||
							i > _selectionEndLine && i < _selectionStartLine)
						{
							selectionStart = 0;
							selectionEnd = lineText.Length;
						}
					}
					
					// Lines outside the selection pass -1 and -1, so nothing on them is
					// highlighted.
					_textHandler.RenderLine(hdc, lineText, selectionStart, selectionEnd, formatProvider, x, y, _lineHeight, rect, false);
				}
			}
			finally
			{
				if (hdc != IntPtr.Zero)
					graphics.ReleaseHdc(hdc);
			}

			graphics.ResetClip();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Copies the selection, or every line when nothing is selected.
			if (e.Control && e.KeyCode == Keys.C)
				Copy();
			base.OnKeyDown(e);
		}

		protected override void OnResize(EventArgs e)
		{
            // Prevent the inability to click into the ColoredLabel after it has been resized (SQL Prompt 3065)
			if (ActiveControl != null)
			    ActiveControl = null;
            
			// The layout depends on Width and Height, so a resize must recompute the viewports and
			// scrollbars.
			CalculateLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The handler measures with this font, so the line height and widths change in the
			// CalculateLayout that follows.
			_textHandler.Font = Font;
			CalculateLayout();
			Refresh();
		}

		private void vScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			_firstVisibleLine = vScrollBar1.Value / _lineHeight;
			CalculateLayout();
			Refresh();
		}

		private void hScrollBar1_ValueChanged(object sender, EventArgs e)
		{
			_virtualLeftOffset = hScrollBar1.Value;
			CalculateLayout();
			Refresh();
		}

		/// <summary>
		/// Converts the point to canvas coordinates and clamps negative values to 0 and line
		/// numbers past the end to the last line. It then asks the text handler for the nearest
		/// character and its caret x. A true extendSelection keeps the selection anchor where it
		/// is.
		/// </summary>
		private void UpdateCaret(int x, int y, bool extendSelection)
		{
			var virtualX = ScreenToVirtualX(x);
			var virtualY = ScreenToVirtualY(y);

			if (virtualX < 0)
				virtualX = 0;
			if (virtualY < 0)
				virtualY = 0;
			if (_lineHeight > 0)
			{
				var lineNumber = virtualY / _lineHeight;

				// With zero lines this gives -1; the empty provider returns null for it, and the
				// method stops below.
				if (lineNumber >= _formattedTextProvider.GetLineCount())
					lineNumber = _formattedTextProvider.GetLineCount() - 1;

				var lineText = _formattedTextProvider.GetLineText(lineNumber);
				if (lineText == null)
					return; // no point continuing

				int caretX, charIndex;
				using (var graphics = Graphics.FromHwnd(Handle))
				{
					var hdc = IntPtr.Zero;
					try
					{
						hdc = graphics.GetHdc();
						_textHandler.GetCaretPositionFromMouse(hdc, lineText, virtualX, out caretX, out charIndex);
					}
					finally
					{
						graphics.ReleaseHdc(hdc);
					}
				}
				_caretPosition.X = caretX;
				_caretPosition.Y = (lineNumber * _lineHeight);
				_caretLineIndex = lineNumber;
				_caretCharIndex = charIndex;

				ScrollToCaret();
				UpdateSelection(extendSelection);
			}
		}

		private void ScrollToCaret()
		{
			if (_caretLineIndex < _firstVisibleLine)
				ScrollToLine(_caretLineIndex);
			if (_caretLineIndex > _lastVisibleLine - 1)
				ScrollToLine(_caretLineIndex - (NumberOfLinesOnPage - 1));

			if (!_screenViewPort.Contains(VirtualToScreenX(_caretPosition.X), VirtualToScreenY(_caretLineIndex * _lineHeight)))
			{
				int xval;
				if (_caretPosition.X < _screenViewPort.X)
					xval = _caretPosition.X - ((_screenViewPort.Width / 4) * 3);
				else
					xval = _caretPosition.X - (_virtualViewPort.Width / 4);

				if (xval < 0)
				{
					hScrollBar1.Value = 0;
					return;
				}
				if (xval < hScrollBar1.Maximum - hScrollBar1.LargeChange + 1)
				{
					hScrollBar1.Value = xval;
					return;
				}
				hScrollBar1.Value = hScrollBar1.Maximum - hScrollBar1.LargeChange + 1;
			}
		}

		/// <summary>
		/// The end always follows the caret, and the anchor follows too unless the selection is
		/// extended. Only the lines spanned by the old or new selection are repainted. Example: old
		/// 3–3, new 3–6 repaints four lines.
		/// </summary>
		private void UpdateSelection(bool extendSelection)
		{
			var oldSelectionStartLine = _selectionStartLine;
			var oldSelectionStartChar = _selectionStartCharIndex;
			var oldSelectionEndLine = _selectionEndLine;
			var oldSelectionEndChar = _selectionEndCharIndex;

			_selectionEndLine = _caretLineIndex;
			_selectionEndCharIndex = _caretCharIndex;
			if (!extendSelection)
			{
				_selectionStartLine = _selectionEndLine;
				_selectionStartCharIndex = _selectionEndCharIndex;
			}

			var selChanged = oldSelectionStartLine != _selectionStartLine
				|| oldSelectionStartChar != _selectionStartCharIndex
				|| oldSelectionEndLine != _selectionEndLine
				|| oldSelectionEndChar != _selectionEndCharIndex;

			if (selChanged)
			{
				var minLine = Math.Min(Math.Min(oldSelectionStartLine, oldSelectionEndLine), Math.Min(_selectionStartLine, _selectionEndLine));
				var maxLine = Math.Max(Math.Max(oldSelectionStartLine, oldSelectionEndLine), Math.Max(_selectionStartLine, _selectionEndLine)) + 1;

				var rect = new Rectangle(VirtualToScreenX(0), VirtualToScreenY(minLine * _lineHeight),
					_canvasWidth, (maxLine - minLine) * _lineHeight);
				rect.Intersect(_screenViewPort);
				Invalidate(rect);
			}
            
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The base call raises the MouseDown event, so subscribers receive mouse events only
			// when the control is focusable.
			if (_focusable)
				base.OnMouseDown(e);

			// A drag starts only with the left button inside the text viewport, not in the margin
			// or on a scrollbar.
			if (_makeTextSelectable && _screenViewPort.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
			{
				UpdateCaret(e.X, e.Y, false);
				_mouseDown = true;
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (_focusable)
				base.OnMouseDoubleClick(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (_focusable)
				base.OnMouseClick(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_focusable)
				base.OnMouseMove(e);

			// While the left button is held down, each move extends the selection to the pointer;
			// UpdateCaret clamps the point and scrolls the view.
			if (e.Button == MouseButtons.Left && _mouseDown)
			{
				UpdateCaret(e.X, e.Y, true);

				// SQL Prompt 1734
				if (e.Y < 0 || e.Y > Height || e.X < 0 || e.X > Width)
				{
					// mouse has gone outside, start scrolling if not already.
					_scrollPositionTimer.Enabled = true;
				}
				else
				{
					// stop scrolling, mouse is back within window
					_scrollPositionTimer.Enabled = false;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_focusable)
				base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				_mouseDown = false;
				// Releasing the button ends the drag and stops scrolling.
				_scrollPositionTimer.Enabled = false;
			}
		}

		/// <summary>
		/// No mouse-move events arrive while the cursor stays still outside the control, so each
		/// tick reads the cursor position itself to keep scrolling and extending the selection.
		/// </summary>
		private void _scrollPositionTimer_Tick(object sender, EventArgs e) =>
			ErrorReporter.Do(() =>
			{
				var mousePos = PointToClient(Cursor.Position);
				UpdateCaret(mousePos.X, mousePos.Y, true);
			});

		/// <summary>
		/// Answering mouse activation with no-activate means a click does not activate the window;
		/// the click itself is still processed.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x21) // WM_MOUSEACTIVATE
			{
				m.Result = new IntPtr(3); // MA_NOACTIVATE
				return;
			}

			base.WndProc(ref m);
		}

		public void Copy()
		{
			var toCopy = new System.Text.StringBuilder();
			if (!HaveSelection)
			{
                for (var i = 0; i < _formattedTextProvider.GetLineCount(); ++i)
				{
					var line = _formattedTextProvider.GetLineText(i);
					if (line == null)
						return;
					toCopy.Append(line);
					if (i != _formattedTextProvider.GetLineCount() - 1)
						toCopy.AppendLine();
				}
			}
			else
			{
				int startLine, startCharIndex, endLine, endCharIndex;

				if (_selectionStartLine < _selectionEndLine
					|| _selectionStartLine == _selectionEndLine && _selectionStartCharIndex <= _selectionEndCharIndex)
				{
					startLine = _selectionStartLine;
					startCharIndex = _selectionStartCharIndex;
					endLine = _selectionEndLine;
					endCharIndex = _selectionEndCharIndex;
				}
				else
				{
					startLine = _selectionEndLine;
					startCharIndex = _selectionEndCharIndex;
					endLine = _selectionStartLine;
					endCharIndex = _selectionStartCharIndex;
				}

                for (var i = startLine; i <= endLine; ++i)
				{
					var line = _formattedTextProvider.GetLineText(i);
					if (line == null)
						continue;
					if (i == startLine && i == endLine)
					{
						toCopy.Append(line.Substring(startCharIndex, endCharIndex - startCharIndex));
					}
					else if (i == startLine)
					{
						toCopy.Append(line.Substring(startCharIndex));
					}
					else if (i == endLine)
					{
						toCopy.Append(line.Substring(0, endCharIndex));
					}
					else
						toCopy.Append(line);
					if (i != endLine)
						toCopy.AppendLine();
				}
			}
			ClipboardWrapper.SafeSetDataObject(toCopy.ToString(), true, 10, 100);
		}

		/// <summary>
		/// The anchor goes to the start of the first line and the end after the last character of
		/// the last line; with no lines both are 0,0, so HaveSelection stays false.
		/// </summary>
		public void SelectAll()
		{
			_selectionStartCharIndex = 0;
			_selectionStartLine = 0;
			var lastLine = _formattedTextProvider.GetLineCount() - 1;
			_selectionEndCharIndex = lastLine >= 0 ? (_formattedTextProvider.GetLineText(lastLine)?.Length ?? 0) : 0;
			_selectionEndLine = Math.Max(lastLine, 0);
			Refresh();
		}
		
		/// <summary>
		/// Moves by delta small steps, kept within Minimum and Maximum - LargeChange.
		/// </summary>
		private static void ScrollBy(ScrollBar scrollbar, int delta)
		{
			scrollbar.Value = Math.Max(scrollbar.Minimum,
				Math.Min(scrollbar.Maximum - scrollbar.LargeChange, scrollbar.Value + delta * scrollbar.SmallChange));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// A positive Delta (wheel turned away from the user) gives a negative step. Example:
			// Delta 120, 3 lines per notch and a scroll delta of 120 give -3, which is three lines
			// up on the vertical bar.
			var delta = -DrawingUtils.Round(e.Delta * SystemInformation.MouseWheelScrollLines
				/ (float)SystemInformation.MouseWheelScrollDelta);
			// The vertical bar takes the wheel; the horizontal bar scrolls only when there is no
			// vertical bar.
			if (vScrollBar1.Visible)
				ScrollBy(vScrollBar1, delta);
			else if (hScrollBar1.Visible)
				ScrollBy(hScrollBar1, delta);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// components holds the scroll timer.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the designer defaults and wires up the event handlers; CalculateLayout later resets
		/// the sizes and positions of the bars and panel.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			vScrollBar1 = new VScrollBar();
			hScrollBar1 = new HScrollBar();
			_bottomCornerPanel = new Panel();
			_scrollPositionTimer = new Timer(components);
			SuspendLayout();
			// 
			// vScrollBar1
			// 
			vScrollBar1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			vScrollBar1.Cursor = Cursors.Arrow;
			vScrollBar1.Location = new Point(207, 0);
			vScrollBar1.Name = "vScrollBar1";
			vScrollBar1.Size = new Size(16, 192);
			vScrollBar1.TabIndex = 0;
			vScrollBar1.ValueChanged += vScrollBar1_ValueChanged;
			// 
			// hScrollBar1
			// 
			hScrollBar1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			hScrollBar1.Cursor = Cursors.Arrow;
			hScrollBar1.Location = new Point(0, 192);
			hScrollBar1.Name = "hScrollBar1";
			hScrollBar1.Size = new Size(207, 17);
			hScrollBar1.TabIndex = 1;
			hScrollBar1.ValueChanged += hScrollBar1_ValueChanged;
			// 
			// _bottomCornerPanel
			// 
			_bottomCornerPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_bottomCornerPanel.BackColor = SystemColors.Control;
			_bottomCornerPanel.Cursor = Cursors.Arrow;
			_bottomCornerPanel.Location = new Point(206, 192);
			_bottomCornerPanel.Name = "_bottomCornerPanel";
			_bottomCornerPanel.Size = new Size(17, 17);
			_bottomCornerPanel.TabIndex = 2;
			// 
			// _scrollPositionTimer
			// 
			_scrollPositionTimer.Tick += _scrollPositionTimer_Tick;
			// 
			// ColoredLabel
			// 
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = SystemColors.Window;
			Controls.Add(_bottomCornerPanel);
			Controls.Add(hScrollBar1);
			Controls.Add(vScrollBar1);
			Cursor = Cursors.IBeam;
			Name = "ColoredLabel";
			Size = new Size(223, 209);
			ResumeLayout(false);
		}

	}
}
