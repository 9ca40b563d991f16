/*
 * Draws read-only text with per-character colours from an IFormattedTextProvider on a scrollable
 * surface, and lets the user select and copy it. CalculateLayout uses the UniscribeTextHandler to
 * measure line height and the widest nearby line. It then sizes two viewports, one in screen
 * pixels and one on the virtual text canvas, and sets up the scroll bars. OnPaint turns its clip
 * rectangle into a range of lines and renders each line with its share of the selection. Mouse
 * down, drag and the auto-scroll timer all go through UpdateCaret, which finds the line and
 * character, scrolls the caret into view and updates the selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.UsageReporting;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
	public class ColoredLabel : UserControl
	{
		public class DefaultFormatProvider : IFormattedTextProvider
		{
			private class DefaultCharacterFormatProvider : ICharacterFormatProvider
			{
				private CharacterFormat _currentFormat;

				private int _pos;

				public CharacterFormat CurrentFormat
				{
					get
					{
						return _currentFormat;
					}
				}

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
				/// Gives one run from the position set by MoveTo up to maxChar, then reports no
				/// more runs. For example, after MoveTo(3), GetNextFormat(10) returns true with
				/// Start 3, and the next call returns false. Only Start changes; the colours stay
				/// WindowText on white.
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
		/// Pixel height of one row. 18 is only a starting value, because CalculateLayout replaces
		/// it with the measured height. Every conversion between lines and pixels multiplies or
		/// divides by this field.
		/// </summary>
		private int _lineHeight = 18;

		private int _tabWidth = 4;

		private bool _makeTextSelectable = true;

		private IFormattedTextProvider _formattedTextProvider;

		private int _firstVisibleLine;

		private int _lastVisibleLine;

		private Point _caretPosition;

		private int _caretLineIndex;

		private int _caretCharIndex;

		/// <summary>
		/// This pair is the selection anchor; the _selectionEnd pair follows the caret. The end can
		/// therefore lie before the start, so every reader puts the two in order before using them.
		/// </summary>
		private int _selectionStartCharIndex;

		private int _selectionEndCharIndex;

		private int _selectionStartLine;

		private int _selectionEndLine;

		private bool _mouseDown;

		/// <summary>
		/// Horizontal scroll offset in virtual pixels, copied from the horizontal scroll bar's
		/// value.
		/// </summary>
		private int _virtualLeftOffset;

		/// <summary>
		/// The screen viewport is the client area to the right of the left margin, minus any
		/// visible scroll bars. The virtual viewport has the same size but sits at the scrolled
		/// position on the full text canvas.
		/// </summary>
		private Rectangle _screenViewPort;

		private Rectangle _virtualViewPort;

		/// <summary>
		/// Cached width of the widest measured line plus padding. The value -1 means nothing has
		/// been measured yet, which forces GetMaxLineWidth to measure.
		/// </summary>
		private int _canvasWidth = -1;

		private Size _virtualCanvasSize;

		private const int _pagesPerScrollWindow = 4;

		/// <summary>
		/// Number of lines measured for the canvas width (four pages), paired with the first of
		/// those lines. Together they let GetMaxLineWidth skip measuring again while the visible
		/// lines stay inside that window.
		/// </summary>
		private int _scrollWindowWidth;

		private int _scrollWindowTopLine;

		private int _leftMargin;

		private bool _focusable;

		private UniscribeTextHandler _textHandler;

		private System.ComponentModel.IContainer components;

		private VScrollBar vScrollBar1;

		private HScrollBar hScrollBar1;

		private Panel _bottomCornerPanel;

		private Timer _scrollPositionTimer;

		[Category("Behavior")]
		[Description("Lets you select text in this control")]
		[DefaultValue(true)]
		public bool MakeTextSelectable
		{
			get
			{
				return _makeTextSelectable;
			}
			set
			{
				_makeTextSelectable = value;
			}
		}

		[Category("Behavior")]
		[Description("Lets you set if this control can be focused")]
		[DefaultValue(false)]
		public bool Focusable
		{
			get
			{
				return _focusable;
			}
			// Also switches the Selectable style, so the control takes focus only when this is
			// set. The mouse overrides read the same flag to decide whether to run the base
			// handlers.
			set
			{
				_focusable = value;
				SetStyle(ControlStyles.Selectable, value);
			}
		}

		public int NumberOfLinesOnPage
		{
			get
			{
				// Counts whole lines only; a 200 px viewport with 18 px lines gives 11.
				return _screenViewPort.Height / _lineHeight;
			}
		}

		public IFormattedTextProvider FormattedTextProvider
		{
			get
			{
				return _formattedTextProvider;
			}
			set
			{
				// Caret and selection are reset before the provider changes, so no old index
				// points into the new text. The scroll bars are zeroed after the assignment, so
				// any ValueChanged handler this fires already reads the new provider.
				_caretPosition = new Point(0, 0);
				_caretLineIndex = 0;
				_caretCharIndex = 0;
				_selectionStartCharIndex = 0;
				_selectionEndCharIndex = 0;
				_selectionStartLine = 0;
				_selectionEndLine = 0;
				_formattedTextProvider = value;
				vScrollBar1.Value = 0;
				hScrollBar1.Value = 0;
				CalculateLayout();
				Refresh();
			}
		}

		public bool HaveSelection
		{
			get
			{
				if (_selectionStartLine == _selectionEndLine)
				{
					return _selectionStartCharIndex != _selectionEndCharIndex;
				}
				return true;
			}
		}

		public void SetTabWidth(int value)
		{
			_tabWidth = value;
		}

		public void SetLeftMargin(int value)
		{
			_leftMargin = value;
		}

		public ColoredLabel()
		{
			// The text handler does all measuring and rendering; it starts with a 10 pt monospace
			// font, and OnFontChanged later passes it the control's Font.
			Font font = new Font(FontFamily.GenericMonospace, 10f);
			_textHandler = new UniscribeTextHandler(font);
			_formattedTextProvider = new DefaultFormatProvider();
			InitializeComponent();
			_bottomCornerPanel.Width = vScrollBar1.Width;
			_bottomCornerPanel.Height = hScrollBar1.Height;
			// Not selectable at first, matching Focusable's default of false. The other styles
			// make the control paint all of itself, with double buffering.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserMouse, value: true);
			SetStyle(ControlStyles.DoubleBuffer, value: true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
			SetStyle(ControlStyles.UserPaint, value: true);
			SetStyle(ControlStyles.ResizeRedraw, value: true);
			// Layout runs only after InitializeComponent, because it sizes the scroll bars and the
			// corner panel created there.
			CalculateLayout();
		}

		public void ScrollToLine(int lineNumber)
		{
			int num = lineNumber * _lineHeight;
			if (num < 0)
			{
				vScrollBar1.Value = 0;
			}
			else if (num < vScrollBar1.Maximum - vScrollBar1.LargeChange + 1)
			{
				vScrollBar1.Value = num;
			}
			else
			{
				vScrollBar1.Value = vScrollBar1.Maximum - vScrollBar1.LargeChange + 1;
			}
		}

		private void CalculateLayout()
		{
			// Line height is measured on a device context for this control's window. Reading
			// Handle creates the window if it does not exist yet.
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				IntPtr dc = IntPtr.Zero;
				try
				{
					dc = graphics.GetHdc();
					_lineHeight = _textHandler.GetLineHeight(dc);
				}
				finally
				{
					if (dc != IntPtr.Zero)
					{
						graphics.ReleaseHdc(dc);
					}
				}
			}
			int lineCount = _formattedTextProvider.GetLineCount();
			_canvasWidth = GetMaxLineWidth();
			_virtualCanvasSize = new Size(_canvasWidth, lineCount * _lineHeight);
			// Whether each scroll bar is needed is decided in two passes. The first pass checks
			// the content against the full size. The second checks each direction again after
			// removing the room the other bar takes. For example, content 5 px narrower than the
			// view still gets a horizontal bar once a vertical bar's width is taken off.
			bool flag = _virtualCanvasSize.Width > Width - _leftMargin;
			int height = _virtualCanvasSize.Height;
			int bottomCornerWidth = 0;
			int bottomCornerHeight = 0;
			if (height > Height)
			{
				bottomCornerWidth = vScrollBar1.Width;
			}
			if (flag)
			{
				bottomCornerHeight = hScrollBar1.Height;
			}
			flag = _virtualCanvasSize.Width > Width - _leftMargin - bottomCornerWidth;
			bool flag2 = _virtualCanvasSize.Height > Height - bottomCornerHeight;
			if (flag2)
			{
				bottomCornerWidth = vScrollBar1.Width;
			}
			if (flag)
			{
				bottomCornerHeight = hScrollBar1.Height;
			}
			_screenViewPort = new Rectangle(_leftMargin, 0, Width - bottomCornerWidth - _leftMargin, Height - bottomCornerHeight);
			// The measured window of lines is four pages tall; a 209 px control with 18 px lines
			// gives 11 × 4 = 44 lines.
			_scrollWindowWidth = Height / _lineHeight * 4;
			_lastVisibleLine = _firstVisibleLine + NumberOfLinesOnPage;
			_virtualViewPort = new Rectangle(_virtualLeftOffset, _firstVisibleLine * _lineHeight, _screenViewPort.Width, _screenViewPort.Height);
			// Clamped to the last real line, which makes this −1 when the provider has no lines.
			if (_lastVisibleLine > lineCount - 1)
			{
				_lastVisibleLine = lineCount - 1;
			}
			int b = 0;
			int bottomCornerHeightOld = 0;
			// The corner panel fills the square where the two bars would meet. b and
			// bottomCornerHeightOld keep the panel's size from before this call, so the bars can
			// be shortened by that much. Both stay 0 when only one bar shows, so that bar spans
			// its full side.
			if (flag2 && flag)
			{
				b = _bottomCornerPanel.Width;
				bottomCornerHeightOld = _bottomCornerPanel.Height;
				_bottomCornerPanel.Height = hScrollBar1.Height;
				_bottomCornerPanel.Width = vScrollBar1.Width;
				_bottomCornerPanel.Top = base.ClientRectangle.Bottom - _bottomCornerPanel.Height;
				_bottomCornerPanel.Left = base.ClientRectangle.Right - _bottomCornerPanel.Width;
				_bottomCornerPanel.Visible = true;
			}
			else
			{
				_bottomCornerPanel.Visible = false;
			}
			if (flag)
			{
				hScrollBar1.Minimum = 0;
				hScrollBar1.Maximum = _virtualCanvasSize.Width;
				hScrollBar1.SmallChange = 10;
				// LargeChange is the visible width, which makes the thumb proportional. It falls
				// back to 2 when the viewport is 10 px wide or less.
				if (_virtualViewPort.Width > 10)
				{
					hScrollBar1.LargeChange = _virtualViewPort.Width;
				}
				else
				{
					hScrollBar1.LargeChange = 2;
				}
				hScrollBar1.Top = base.ClientRectangle.Bottom - hScrollBar1.Height;
				hScrollBar1.Left = 0;
				hScrollBar1.Width = Width - b;
				hScrollBar1.Enabled = true;
				hScrollBar1.Visible = true;
			}
			else
			{
				hScrollBar1.Minimum = 0;
				hScrollBar1.Maximum = 1;
				hScrollBar1.Enabled = false;
				hScrollBar1.Visible = false;
			}
			if (flag2)
			{
				vScrollBar1.Minimum = 0;
				// Maximum is the full text height in pixels. SmallChange is one line, and
				// LargeChange is a page, or one line when the view is two lines tall or less.
				vScrollBar1.Maximum = _lineHeight * _formattedTextProvider.GetLineCount();
				vScrollBar1.SmallChange = _lineHeight;
				if (_virtualViewPort.Height > 2 * _lineHeight)
				{
					vScrollBar1.LargeChange = _lineHeight * NumberOfLinesOnPage;
				}
				else
				{
					vScrollBar1.LargeChange = _lineHeight;
				}
				vScrollBar1.Top = 0;
				vScrollBar1.Height = Height - bottomCornerHeightOld;
				vScrollBar1.Left = base.ClientRectangle.Right - vScrollBar1.Width;
				vScrollBar1.Enabled = true;
				vScrollBar1.Visible = true;
			}
			else
			{
				// A bar that is not needed is hidden and disabled, with a range of 0..1.
				vScrollBar1.Minimum = 0;
				vScrollBar1.Maximum = 1;
				vScrollBar1.Enabled = false;
				vScrollBar1.Visible = false;
			}
		}

		private int GetMaxLineWidth()
		{
			if (_canvasWidth >= 0 && _firstVisibleLine > _scrollWindowTopLine && _lastVisibleLine < _scrollWindowTopLine + _scrollWindowWidth)
			{
				return _canvasWidth;
			}
			_scrollWindowTopLine = _firstVisibleLine - _scrollWindowWidth / 2;
			if (_scrollWindowTopLine < 0)
			{
				_scrollWindowTopLine = 0;
			}
			int result = 0;
			int num = _scrollWindowTopLine;
			int num2 = num + _scrollWindowWidth;
			int lineCount = _formattedTextProvider.GetLineCount();
			// The end is clamped to the last line. With no lines it becomes −1, so the loop does
			// not run and the result is only the padding.
			if (num2 > lineCount - 1)
			{
				num2 = lineCount - 1;
			}
			if (num < 0)
			{
				num = 0;
			}
			if (num2 > lineCount - 1)
			{
				num2 = lineCount - 1;
			}
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				IntPtr dc = IntPtr.Zero;
				try
				{
					dc = graphics.GetHdc();
					for (int i = num; i <= num2; i++)
					{
						string lineText = _formattedTextProvider.GetLineText(i);
						if (lineText != null)
						{
							int lineWidth = _textHandler.GetLineWidth(dc, lineText);
							if (lineWidth > result)
							{
								result = lineWidth;
							}
						}
					}
					// One line height is added as right-hand padding beyond the widest line; null
					// lines are skipped.
					return result + _lineHeight;
				}
				finally
				{
					graphics.ReleaseHdc(dc);
				}
			}
		}

		/// <summary>
		/// Screen and virtual X differ by the left margin and the scroll offset. With a 20 px
		/// margin and a 100 px offset, screen x 30 maps to virtual 110, and the reverse methods map
		/// it back.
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

		protected override void OnPaint(PaintEventArgs e)
		{
			// Empty clip rectangles draw nothing. Otherwise the whole clip area is filled with
			// BackColor, including the margin, before drawing is limited to the viewport.
			if (e.ClipRectangle.Width <= 0 || e.ClipRectangle.Height <= 0)
			{
				return;
			}
			Graphics graphics = e.Graphics;
			using (Brush brush = new SolidBrush(BackColor))
			{
				graphics.FillRectangle(brush, e.ClipRectangle);
			}
			Rectangle clipRectangle = e.ClipRectangle;
			clipRectangle.Intersect(_screenViewPort);
			graphics.SetClip(clipRectangle);
			// Clip top and bottom become line indices in virtual space. The +1 covers a partly
			// visible last line, and then both ends are clamped to existing lines.
			int num = ScreenToVirtualY(clipRectangle.Y) / _lineHeight;
			int num2 = ScreenToVirtualY(clipRectangle.Bottom) / _lineHeight + 1;
			int lineCount = _formattedTextProvider.GetLineCount();
			if (num < 0)
			{
				num = 0;
			}
			if (num2 >= lineCount)
			{
				num2 = lineCount - 1;
			}
			IntPtr dc = IntPtr.Zero;
			try
			{
				dc = graphics.GetHdc();
				for (int i = num; i <= num2; i++)
				{
					// x and y are the line's origin on screen, and rect is the line's band across
					// the viewport. rect is computed from the first visible line, which gives the
					// same top as y because the screen viewport starts at 0. A line is not drawn
					// if its band falls outside the clip or its text is null.
					int x = VirtualToScreenX(0);
					int y = VirtualToScreenY(_lineHeight * i);
					int left = _screenViewPort.X;
					int right = _screenViewPort.Right;
					int left2 = (i - _firstVisibleLine) * _lineHeight;
					int bottom = left2 + _lineHeight;
					Rectangle rect = new Rectangle(left, left2, right - left, bottom - left2);
					rect.Intersect(clipRectangle);
					string lineText = _formattedTextProvider.GetLineText(i);
					if (lineText == null || rect.Width <= 0 || rect.Height <= 0)
					{
						continue;
					}
					ICharacterFormatProvider formatProvider = _formattedTextProvider.GetFormatProvider(i);
					int selectionStartChar = -1;
					int selectionEndChar = -1;
					if (_makeTextSelectable)
					{
						if (_selectionStartLine == i && _selectionEndLine == i)
						{
							if (_selectionStartCharIndex < _selectionEndCharIndex)
							{
								selectionStartChar = _selectionStartCharIndex;
								selectionEndChar = _selectionEndCharIndex;
							}
							else
							{
								selectionStartChar = _selectionEndCharIndex;
								selectionEndChar = _selectionStartCharIndex;
							}
						}
						else if (_selectionStartLine == i)
						{
							if (_selectionStartLine < _selectionEndLine)
							{
								selectionStartChar = _selectionStartCharIndex;
								selectionEndChar = lineText.Length;
							}
							else
							{
								selectionStartChar = 0;
								selectionEndChar = _selectionStartCharIndex;
							}
						}
						else if (_selectionEndLine == i)
						{
							if (_selectionStartLine < _selectionEndLine)
							{
								selectionStartChar = 0;
								selectionEndChar = _selectionEndCharIndex;
							}
							else
							{
								selectionStartChar = _selectionEndCharIndex;
								selectionEndChar = lineText.Length;
							}
						}
						else if ((i > _selectionStartLine && i < _selectionEndLine) || (i > _selectionEndLine && i < _selectionStartLine))
						{
							selectionStartChar = 0;
							selectionEndChar = lineText.Length;
						}
					}
					_textHandler.RenderLine(dc, lineText, selectionStartChar, selectionEndChar, formatProvider, x, y, _lineHeight, rect, measure: false);
				}
			}
			finally
			{
				if (dc != IntPtr.Zero)
				{
					graphics.ReleaseHdc(dc);
				}
			}
			graphics.ResetClip();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Ctrl+C copies the selection, or all the text when nothing is selected.
			if (e.Control && e.KeyCode == Keys.C)
			{
				Copy();
			}
			base.OnKeyDown(e);
		}

		protected override void OnResize(EventArgs e)
		{
			// Any active child control is cleared, then layout is recalculated for the new size.
			if (ActiveControl != null)
			{
				ActiveControl = null;
			}
			CalculateLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			// The text handler keeps its own font, so it must be updated before CalculateLayout
			// measures line height and width again.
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
			// The horizontal value is used directly as the offset in virtual pixels.
			_virtualLeftOffset = hScrollBar1.Value;
			CalculateLayout();
			Refresh();
		}

		private void UpdateCaret(int x, int y, bool extendSelection)
		{
			// The point is moved into virtual coordinates and clamped to the canvas's top-left
			// corner. A row below the last line snaps to the last line. The text handler then
			// turns X into the nearest caret pixel and character index on that line.
			int num = ScreenToVirtualX(x);
			int num2 = ScreenToVirtualY(y);
			if (num < 0)
			{
				num = 0;
			}
			if (num2 < 0)
			{
				num2 = 0;
			}
			if (_lineHeight <= 0)
			{
				return;
			}
			int num3 = num2 / _lineHeight;
			if (num3 >= _formattedTextProvider.GetLineCount())
			{
				num3 = _formattedTextProvider.GetLineCount() - 1;
			}
			string lineText = _formattedTextProvider.GetLineText(num3);
			if (lineText == null)
			{
				return;
			}
			int posX;
			int charIndex;
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				IntPtr dc = IntPtr.Zero;
				try
				{
					dc = graphics.GetHdc();
					_textHandler.GetCaretPositionFromMouse(dc, lineText, num, out posX, out charIndex);
				}
				finally
				{
					graphics.ReleaseHdc(dc);
				}
			}
			_caretPosition.X = posX;
			_caretPosition.Y = num3 * _lineHeight;
			_caretLineIndex = num3;
			_caretCharIndex = charIndex;
			// Scrolling happens before UpdateSelection, so the area to repaint is computed against
			// the viewport after any scroll.
			ScrollToCaret();
			UpdateSelection(extendSelection);
		}

		private void ScrollToCaret()
		{
			// A caret above the view becomes the top line; a caret below the view becomes the
			// bottom line of the page.
			if (_caretLineIndex < _firstVisibleLine)
			{
				ScrollToLine(_caretLineIndex);
			}
			if (_caretLineIndex > _lastVisibleLine - 1)
			{
				ScrollToLine(_caretLineIndex - (NumberOfLinesOnPage - 1));
			}
			// When the caret lies outside the screen viewport, a new horizontal scroll value is
			// chosen. If the caret X is left of the viewport's left edge, the target is caret X
			// minus three quarters of the viewport width; otherwise it is caret X minus a quarter.
			// The target is clamped like ScrollToLine, so a caret at 900 with a 400 px view
			// scrolls to 800.
			if (!_screenViewPort.Contains(VirtualToScreenX(_caretPosition.X), VirtualToScreenY(_caretLineIndex * _lineHeight)))
			{
				int num = ((_caretPosition.X < _screenViewPort.X) ? (_caretPosition.X - _screenViewPort.Width / 4 * 3) : (_caretPosition.X - _virtualViewPort.Width / 4));
				if (num < 0)
				{
					hScrollBar1.Value = 0;
				}
				else if (num < hScrollBar1.Maximum - hScrollBar1.LargeChange + 1)
				{
					hScrollBar1.Value = num;
				}
				else
				{
					hScrollBar1.Value = hScrollBar1.Maximum - hScrollBar1.LargeChange + 1;
				}
			}
		}

		private void UpdateSelection(bool extendSelection)
		{
			int selectionStartLine = _selectionStartLine;
			int selectionStartCharIndex = _selectionStartCharIndex;
			int selectionEndLine = _selectionEndLine;
			int selectionEndCharIndex = _selectionEndCharIndex;
			// The end always follows the caret. Without extendSelection the anchor moves onto it,
			// leaving an empty selection at the click point.
			_selectionEndLine = _caretLineIndex;
			_selectionEndCharIndex = _caretCharIndex;
			if (!extendSelection)
			{
				_selectionStartLine = _selectionEndLine;
				_selectionStartCharIndex = _selectionEndCharIndex;
			}
			if (selectionStartLine != _selectionStartLine || selectionStartCharIndex != _selectionStartCharIndex || selectionEndLine != _selectionEndLine || selectionEndCharIndex != _selectionEndCharIndex)
			{
				int num = Math.Min(Math.Min(selectionStartLine, selectionEndLine), Math.Min(_selectionStartLine, _selectionEndLine));
				int num2 = Math.Max(Math.Max(selectionStartLine, selectionEndLine), Math.Max(_selectionStartLine, _selectionEndLine)) + 1;
				Rectangle rc = new Rectangle(VirtualToScreenX(0), VirtualToScreenY(num * _lineHeight), _canvasWidth, (num2 - num) * _lineHeight);
				rc.Intersect(_screenViewPort);
				Invalidate(rc);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Base mouse handlers, which raise the public mouse events, run only when Focusable is
			// set.
			if (_focusable)
			{
				base.OnMouseDown(e);
			}
			// A left click inside the viewport starts a selection at that point and turns on
			// dragging; clicks in the left margin do neither.
			if (_makeTextSelectable && _screenViewPort.Contains(e.X, e.Y) && e.Button == MouseButtons.Left)
			{
				UpdateCaret(e.X, e.Y, extendSelection: false);
				_mouseDown = true;
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (_focusable)
			{
				base.OnMouseDoubleClick(e);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (_focusable)
			{
				base.OnMouseClick(e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_focusable)
			{
				base.OnMouseMove(e);
			}
			if (e.Button == MouseButtons.Left && _mouseDown)
			{
				UpdateCaret(e.X, e.Y, extendSelection: true);
				// While the drag stays inside the control, the caret follows the mouse directly.
				// Once the pointer leaves the control, the timer keeps extending the selection,
				// and so keeps scrolling, even if the mouse stops moving.
				if (e.Y >= 0 && e.Y <= Height && e.X >= 0 && e.X <= Width)
				{
					_scrollPositionTimer.Enabled = false;
				}
				else
				{
					_scrollPositionTimer.Enabled = true;
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_focusable)
			{
				base.OnMouseUp(e);
			}
			if (e.Button == MouseButtons.Left)
			{
				// Releasing the left button ends the drag and stops auto-scrolling.
				_mouseDown = false;
				_scrollPositionTimer.Enabled = false;
			}
		}

		private void _scrollPositionTimer_Tick(object sender, EventArgs e)
		{
			UsageReporting.ErrorReporting.ErrorReporterWithUI.Do(delegate
			{
				// Reads the current cursor position because timer ticks carry no mouse
				// coordinates, and the pointer may be resting outside the control.
				Point point = PointToClient(Cursor.Position);
				UpdateCaret(point.X, point.Y, extendSelection: true);
			});
		}

		protected override void WndProc(ref Message m)
		{
			// Message 33 gets result 3 and is not passed to the base handler; all other messages
			// are handled normally.
			if (m.Msg == 33)
			{
				m.Result = new IntPtr(3);
			}
			else
			{
				base.WndProc(ref m);
			}
		}

		public void Copy()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int startLine;
			int startChar;
			int endLine;
			int endChar;
			// With no selection, every line is copied, joined by line breaks with none after the
			// last. A null line stops the copy and leaves the clipboard unchanged.
			if (!HaveSelection)
			{
				for (int i = 0; i < _formattedTextProvider.GetLineCount(); i++)
				{
					string lineText = _formattedTextProvider.GetLineText(i);
					if (lineText == null)
					{
						return;
					}
					stringBuilder.Append(lineText);
					if (i != _formattedTextProvider.GetLineCount() - 1)
					{
						stringBuilder.AppendLine();
					}
				}
			}
			else
			{
				if (_selectionStartLine < _selectionEndLine || (_selectionStartLine == _selectionEndLine && _selectionStartCharIndex <= _selectionEndCharIndex))
				{
					startLine = _selectionStartLine;
					startChar = _selectionStartCharIndex;
					endLine = _selectionEndLine;
					endChar = _selectionEndCharIndex;
				}
				else
				{
					startLine = _selectionEndLine;
					startChar = _selectionEndCharIndex;
					endLine = _selectionStartLine;
					endChar = _selectionStartCharIndex;
				}
				for (int j = startLine; j <= endLine; j++)
				{
					string lineText2 = _formattedTextProvider.GetLineText(j);
					if (lineText2 != null)
					{
						if (j == startLine && j == endLine)
						{
							stringBuilder.Append(lineText2.Substring(startChar, endChar - startChar));
						}
						else if (j == startLine)
						{
							stringBuilder.Append(lineText2.Substring(startChar));
						}
						else if (j == endLine)
						{
							stringBuilder.Append(lineText2.Substring(0, endChar));
						}
						else
						{
							stringBuilder.Append(lineText2);
						}
						if (j != endLine)
						{
							stringBuilder.AppendLine();
						}
					}
				}
			}
			ClipboardWrapper.SafeSetDataObject(stringBuilder.ToString(), retry: true, 10, 100);
		}

		public void SelectAll()
		{
			// The anchor goes to the start and the end goes to the last line's length; the caret
			// stays where it was. With no lines both ends are 0, so HaveSelection stays false.
			_selectionStartCharIndex = 0;
			_selectionStartLine = 0;
			_selectionEndLine = Math.Max(0, _formattedTextProvider.GetLineCount() - 1);
			string lastLineText = (_formattedTextProvider.GetLineCount() > 0) ? _formattedTextProvider.GetLineText(_selectionEndLine) : null;
			_selectionEndCharIndex = (lastLineText != null) ? lastLineText.Length : 0;
			Refresh();
		}

		private static void ScrollBy(ScrollBar scrollbar, int delta)
		{
			// Moves by delta small steps, clamped between Minimum and Maximum − LargeChange; on
			// the vertical bar, delta 3 moves 3 lines.
			scrollbar.Value = Math.Max(scrollbar.Minimum, Math.Min(scrollbar.Maximum - scrollbar.LargeChange, scrollbar.Value + delta * scrollbar.SmallChange));
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			// Turns the wheel delta into a line count with its sign flipped, so rolling away
			// scrolls up. One 120 notch with 3 lines per notch gives −3. The vertical bar takes
			// the scroll when shown, otherwise the horizontal bar.
			int delta = -DrawingUtils.Round((float)(e.Delta * SystemInformation.MouseWheelScrollLines) / (float)SystemInformation.MouseWheelScrollDelta);
			if (vScrollBar1.Visible)
			{
				ScrollBy(vScrollBar1, delta);
			}
			else if (hScrollBar1.Visible)
			{
				ScrollBy(hScrollBar1, delta);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the scroll-position timer, so disposing it also disposes the timer.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the scroll bars, corner panel and timer, and wires their events. Sizes and
		/// positions set here are later replaced by CalculateLayout, and the timer's interval is
		/// left at its default.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
			this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
			this._bottomCornerPanel = new System.Windows.Forms.Panel();
			this._scrollPositionTimer = new System.Windows.Forms.Timer(this.components);
			base.SuspendLayout();
			this.vScrollBar1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.vScrollBar1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.vScrollBar1.Location = new System.Drawing.Point(207, 0);
			this.vScrollBar1.Name = "vScrollBar1";
			this.vScrollBar1.Size = new System.Drawing.Size(16, 192);
			this.vScrollBar1.TabIndex = 0;
			this.vScrollBar1.ValueChanged += new System.EventHandler(vScrollBar1_ValueChanged);
			this.hScrollBar1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.hScrollBar1.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.hScrollBar1.Location = new System.Drawing.Point(0, 192);
			this.hScrollBar1.Name = "hScrollBar1";
			this.hScrollBar1.Size = new System.Drawing.Size(207, 17);
			this.hScrollBar1.TabIndex = 1;
			this.hScrollBar1.ValueChanged += new System.EventHandler(hScrollBar1_ValueChanged);
			this._bottomCornerPanel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._bottomCornerPanel.BackColor = System.Drawing.SystemColors.Control;
			this._bottomCornerPanel.Cursor = System.Windows.Forms.Cursors.Arrow;
			this._bottomCornerPanel.Location = new System.Drawing.Point(206, 192);
			this._bottomCornerPanel.Name = "_bottomCornerPanel";
			this._bottomCornerPanel.Size = new System.Drawing.Size(17, 17);
			this._bottomCornerPanel.TabIndex = 2;
			this._scrollPositionTimer.Tick += new System.EventHandler(_scrollPositionTimer_Tick);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			base.Controls.Add(this._bottomCornerPanel);
			base.Controls.Add(this.hScrollBar1);
			base.Controls.Add(this.vScrollBar1);
			this.Cursor = System.Windows.Forms.Cursors.IBeam;
			base.Name = "ColoredLabel";
			base.Size = new System.Drawing.Size(223, 209);
			base.ResumeLayout(false);
		}
	}
}
