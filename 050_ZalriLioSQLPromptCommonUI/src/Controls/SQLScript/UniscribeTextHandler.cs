/*
 * Draws, measures and hit-tests single lines of editor text on a GDI device context through
 * Uniscribe. Spans are colored from an ICharacterFormatProvider, and the selection is overlaid in
 * system highlight colors. RenderLine, GetCaretPositionFromMouse, GetLineWidth and GetLineHeight
 * select the cached font handle into the DC before drawing or measuring. Lines in a fixed-width
 * font with no complex script take a fast path that puts every character on a grid one space wide;
 * other lines are shaped with ScriptStringAnalyse. BuildRuns refills the shared _runs list, which
 * the painters then walk.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript;

internal sealed class UniscribeTextHandler
{
	/// <summary>
	/// A span of characters drawn in one pair of colors. BuildRuns fills in Length later, from the
	/// start of the following run.
	/// </summary>
	internal class Run
	{
		public int Start;

		public int Length;

		public Color ForeColor;

		public Color BackColor;

		public Run(int start, CharacterFormat characterFormat)
		{
			Start = start;
			Length = 0;
			ForeColor = characterFormat.ForeColor;
			BackColor = characterFormat.BackColor;
		}

		public Run(int start)
		{
			Start = start;
			Length = 0;
			ForeColor = SystemColors.HighlightText;
			BackColor = SystemColors.Highlight;
		}
	}

	private const Uniscribe.AnalyseFlags _analyseFlags = Uniscribe.AnalyseFlags.SsaFallback | Uniscribe.AnalyseFlags.SsaGlyphs | Uniscribe.AnalyseFlags.SsaLink | Uniscribe.AnalyseFlags.SsaTab;

	private Font _font;

	private IntPtr _hFont;

	private bool _isFixedWidth;

	/// <summary>
	/// Reused between calls; BuildRuns clears it and refills it for each line.
	/// </summary>
	private ArrayList _runs = new ArrayList();

	private Uniscribe.ScriptTabdef _tabDef = new Uniscribe.ScriptTabdef(0, 4, 0);

	public Font Font
	{
		get
		{
			return _font;
		}
		set
		{
			// Replacing the font also replaces the GDI handle and deletes the previous one. The
			// fixed-width test compares the widths of "i" and "w".
			_font = value;
			if (_hFont != IntPtr.Zero)
			{
				DeleteObject(_hFont);
			}
			_hFont = value.ToHfont();
			Size size = TextRenderer.MeasureText("i", _font);
			Size size2 = TextRenderer.MeasureText("w", _font);
			_isFixedWidth = size.Width == size2.Width;
		}
	}

	[DllImport("gdi32.dll")]
	private static extern bool DeleteObject(IntPtr hObject);

	[DllImport("gdi32.dll")]
	private static extern bool GetTextExtentPoint32W(IntPtr hdc, [MarshalAs(UnmanagedType.LPWStr)] string lpString, int cbString, out Uniscribe.Size lpSize);

	[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
	internal static extern short ExtTextOut(IntPtr hdc, int x, int y, Uniscribe.ScriptOutOptions fuOptions, ref Uniscribe.Rect lprc, [MarshalAs(UnmanagedType.LPWStr)] string lpString, uint cbCount, int[] lpDx);

	public UniscribeTextHandler(Font font)
	{
		Font = font;
	}

	/// <summary>
	/// Over 1000 characters, ignoring a trailing '\r', a line counts as simple without asking.
	/// Otherwise any nonzero ScriptIsComplex result, meaning no complex script was found, counts as
	/// simple. The line must be non-empty, and the callers check for that.
	/// </summary>
	private bool IsSimple(string line)
	{
		int num = line.Length;
		if (line[num - 1] == '\r')
		{
			num = line.Length - 1;
		}
		if (num > 1000)
		{
			return true;
		}
		return Uniscribe.ScriptIsComplex(line, num, Uniscribe.IsComplex.SicComplex) != 0;
	}

	public void RenderLine(IntPtr hdc, string line, int selectionStart, int selectionEnd, ICharacterFormatProvider formatProvider, int x, int y, int lineHeight, Rectangle clipRegion, bool drawToEdge)
	{
		if (line.Length == 0)
		{
			return;
		}
		IntPtr intPtr = Uniscribe.SelectObject(hdc, _hFont);
		try
		{
			if (_isFixedWidth && IsSimple(line))
			{
				SimpleRenderLine(hdc, line, formatProvider, selectionStart, selectionEnd, x, y, lineHeight, clipRegion, drawToEdge);
				return;
			}
			// A tab cell is eight space widths; PaintRun uses it to line up tabs inside runs that
			// start mid-line.
			int num = CalculateLetterWidth(hdc) * 8;
			// The window is the whole line, so the runs cover every character.
			BuildRuns(0, line.Length - 1, selectionStart, selectionEnd, formatProvider);
			int num2 = x;
			for (int i = 0; i < _runs.Count; i++)
			{
				Run run = (Run)_runs[i];
				if (run.Length <= 0)
				{
					continue;
				}
				// Each run starts where the previous run's measured width ended. Once past the
				// clip's right edge, nothing further can show.
				PaintRun(hdc, clipRegion, num2, y, line.Substring(run.Start, run.Length), run, x, num, out var width);
				num2 += (int)width;
				if (num2 > clipRegion.Right)
				{
					break;
				}
			}
			// The last run's background extends from the end of the text to the clip edge.
			if (drawToEdge && num2 < clipRegion.Right)
			{
				Color backColor = ((Run)_runs[_runs.Count - 1]).BackColor;
				FillRectangle(hdc, clipRegion, backColor, num2, y, clipRegion.Right - num2, lineHeight);
			}
		}
		finally
		{
			Uniscribe.SelectObject(hdc, intPtr);
		}
	}

	private int CalculateLetterWidth(IntPtr hdc)
	{
		// Width of a space in the font already selected into hdc, used as the grid cell and as the
		// tab unit.
		GetTextExtentPoint32W(hdc, " ", 1, out var lpSize);
		return lpSize.cx;
	}

	/// <summary>
	/// Expects the font already selected into hdc, as RenderLine does. Only the columns that can
	/// touch the clip rectangle are built and drawn.
	/// </summary>
	public void SimpleRenderLine(IntPtr hdc, string line, ICharacterFormatProvider formatProvider, int selectionStart, int selectionEnd, int x, int y, int lineHeight, Rectangle clipRegion, bool drawToEdge)
	{
		int num = CalculateLetterWidth(hdc);
		if (line.Length == 0)
		{
			return;
		}
		Uniscribe.Rect lprc = new Uniscribe.Rect(clipRegion);
		// Visible columns, padded by one on each side. For example, x 0, cell 8 and clip 100..300
		// give columns 11..38; on a 30-character line that is cut to 29, leaving 19 characters
		// drawn from pixel 88.
		int num2 = (clipRegion.Left - x) / num - 1;
		int num3 = (clipRegion.Right - x) / num + 1;
		if (num2 < 0)
		{
			num2 = 0;
		}
		if (num3 >= line.Length)
		{
			num3 = line.Length - 1;
		}
		int num4 = num3 - num2 + 1;
		int num5 = x + num * num2;
		if (num4 > 0)
		{
			BuildRuns(num2, num3, selectionStart, selectionEnd, formatProvider);
			foreach (Run run in _runs)
			{
				if (run.Length > 0)
				{
					Uniscribe.Colorref dw = new Uniscribe.Colorref(run.ForeColor);
					Uniscribe.Colorref dw2 = new Uniscribe.Colorref(run.BackColor);
					Uniscribe.Colorref colorref = Uniscribe.SetBkColor(hdc, dw2);
					Uniscribe.Colorref colorref2 = Uniscribe.SetTextColor(hdc, dw);
					string text = line.Substring(run.Start, run.Length);
					// Line breaks are drawn as blanks rather than as glyphs.
					text = text.Replace('\r', ' ');
					text = text.Replace('\n', ' ');
					if (lprc.left < num5)
					{
						lprc.left = num5;
					}
					int num6 = run.Length * num;
					lprc.right = ((lprc.left + num6 <= clipRegion.Right) ? (lprc.left + num6) : clipRegion.Right);
					// A fixed advance for every character keeps glyphs on the grid whatever their
					// own widths.
					int[] array = new int[text.Length];
					for (int i = 0; i < array.Length; i++)
					{
						array[i] = num;
					}
					// EtoOpaque paints the run's background behind its text, clipped to lprc.
					ExtTextOut(hdc, num5, y, Uniscribe.ScriptOutOptions.EtoClipped | Uniscribe.ScriptOutOptions.EtoOpaque, ref lprc, text, (uint)run.Length, array);
					Uniscribe.SetBkColor(hdc, colorref);
					Uniscribe.SetTextColor(hdc, colorref2);
					num5 += num6;
				}
			}
		}
		// The position restarts from the end of the whole line, so the fill starts after the last
		// character even when drawing stopped at the clip.
		num5 = x + line.Length * num;
		if (drawToEdge)
		{
			// The fill color comes from the format after the last character; if there is no such
			// format, nothing is filled.
			formatProvider.MoveTo(line.Length - 1);
			if (formatProvider.GetNextFormat(line.Length))
			{
				Color backColor = formatProvider.CurrentFormat.BackColor;
				FillRectangle(hdc, clipRegion, backColor, num5, y, clipRegion.Right - num5, lineHeight);
			}
		}
	}

	/// <summary>
	/// Splits the inclusive window [start, end] into format runs, one highlight run, then more
	/// format runs; selectionEnd is exclusive. E.g. window 0..9 with selection 3..6 gives format
	/// runs from 0, a highlight run over 3..5 and format runs from 6, the last one covering 6..9. A
	/// selection of -1..-1 overlaps nothing, so only format runs are made.
	/// </summary>
	private void BuildRuns(int start, int end, int selectionStart, int selectionEnd, ICharacterFormatProvider formatProvider)
	{
		_runs.Clear();
		// A nonzero window start moves the provider there; at 0 it is read from where it stands.
		if (start != 0)
		{
			formatProvider.MoveTo(start);
		}
		if (selectionStart >= start && selectionEnd <= end)
		{
			AddRuns(start, selectionStart, formatProvider);
			_runs.Add(new Run(selectionStart));
			formatProvider.MoveTo(selectionEnd);
			AddRuns(selectionEnd, end, formatProvider);
		}
		else if (selectionStart >= start && selectionStart <= end)
		{
			AddRuns(start, selectionStart, formatProvider);
			_runs.Add(new Run(selectionStart));
		}
		else if (selectionEnd >= start && selectionStart <= end)
		{
			_runs.Add(new Run(start));
			if (selectionEnd <= end)
			{
				formatProvider.MoveTo(selectionEnd);
				AddRuns(selectionEnd, end, formatProvider);
			}
		}
		else
		{
			AddRuns(start, end, formatProvider);
		}
		// Each run ends where the next begins, and the last run ends at end inclusive. A run
		// followed by one at the same index gets length zero, and the painters skip it.
		for (int i = 0; i < _runs.Count; i++)
		{
			Run run = (Run)_runs[i];
			if (i == _runs.Count - 1)
			{
				run.Length = end - run.Start + 1;
				continue;
			}
			Run run2 = (Run)_runs[i + 1];
			run.Length = run2.Start - run.Start;
		}
	}

	/// <summary>
	/// Takes formats until limit. Each run starts at the later of start and the format's own start,
	/// so a format that began before the window is cut to it.
	/// </summary>
	private void AddRuns(int start, int limit, ICharacterFormatProvider formatProvider)
	{
		while (formatProvider.GetNextFormat(limit))
		{
			CharacterFormat currentFormat = formatProvider.CurrentFormat;
			int num = ((start > currentFormat.Start) ? start : currentFormat.Start);
			_runs.Add(new Run(num, currentFormat));
		}
	}

	/// <summary>
	/// ExtTextOut with EtoOpaque and no text paints the rectangle in the background color. Empty
	/// intersections with the clip are skipped, and the old background is restored.
	/// </summary>
	private void FillRectangle(IntPtr hdc, Rectangle clipRectange, Color c, int x, int y, int width, int height)
	{
		Rectangle rectangle = Rectangle.Intersect(new Rectangle(x, y, width, height), clipRectange);
		Uniscribe.Rect lprc = new Uniscribe.Rect(rectangle);
		if (rectangle.Width > 0 && rectangle.Height > 0)
		{
			Uniscribe.Colorref dw = new Uniscribe.Colorref(c);
			Uniscribe.Colorref colorref = Uniscribe.SetBkColor(hdc, dw);
			Uniscribe.ExtTextOut(hdc, 0, 0, Uniscribe.ScriptOutOptions.EtoOpaque, ref lprc, IntPtr.Zero, 0u, IntPtr.Zero);
			Uniscribe.SetBkColor(hdc, colorref);
		}
	}

	private void PaintRun(IntPtr hdc, Rectangle clipRegion, int x, int y, string line, Run run, int lineStart, int tabWidth, out long width)
	{
		Uniscribe.Rect lprc = new Uniscribe.Rect(clipRegion);
		if (x > lprc.left)
		{
			lprc.left = x;
		}
		Uniscribe.Colorref dw = new Uniscribe.Colorref(run.ForeColor);
		Uniscribe.Colorref dw2 = new Uniscribe.Colorref(run.BackColor);
		Uniscribe.Colorref colorref = Uniscribe.SetTextColor(hdc, dw);
		Uniscribe.Colorref colorref2 = Uniscribe.SetBkColor(hdc, dw2);
		// Offset of the run into its tab cell, passed in the tab definition in place of _tabDef's
		// 0. E.g. space width 7 gives tab width 56, and a run 100 pixels into the line gives 44.
		int num = (x - lineStart) % tabWidth;
		Uniscribe.ScriptTabdef pTabdef = new Uniscribe.ScriptTabdef(0, 4, num);
		Uniscribe.ScriptStringAnalysis ssa;
		// Charset -1 marks the string as Unicode. The width limit is the space left before the
		// clip's right edge.
		Uniscribe.Hresult hresult = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length, line.Length * 3 / 2 + 1, -1, _analyseFlags, lprc.right - x, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref pTabdef, IntPtr.Zero, out ssa);
		if (hresult != 0)
		{
			throw new Exception("ScriptStringAnalyse error:" + hresult);
		}
		Uniscribe.ScriptStringOut(ssa, x, y, Uniscribe.ScriptOutOptions.EtoClipped, ref lprc, 0, 0, fOverrideDirection: false);
		// The analysed size is the run's drawn width, which RenderLine adds to reach the next run.
		Uniscribe.Size size = (Uniscribe.Size)Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(ssa), typeof(Uniscribe.Size));
		width = size.cx;
		hresult = Uniscribe.ScriptStringFree(ref ssa);
		if (hresult != 0)
		{
			throw new Exception("ScriptStringFree error:" + hresult);
		}
		Uniscribe.SetBkColor(hdc, colorref2);
		Uniscribe.SetTextColor(hdc, colorref);
	}

	/// <summary>
	/// Maps a pixel offset in the line to the nearest caret index and that caret's pixel position.
	/// </summary>
	public void GetCaretPositionFromMouse(IntPtr hdc, string line, int x, out int caretX, out int charIndex)
	{
		if (line.Length == 0)
		{
			caretX = 0;
			charIndex = 0;
			return;
		}
		IntPtr intPtr = Uniscribe.SelectObject(hdc, _hFont);
		try
		{
			if (IsSimple(line) && _isFixedWidth)
			{
				int num = CalculateLetterWidth(hdc);
				// Rounds to the nearer cell boundary: with cell 8 and x 21, the result is 2
				// remainder 5, which is over half, so the index is 3 and caretX is 24, never past
				// trailing CR or LF.
				charIndex = x / num;
				if (x % num > num / 2)
				{
					charIndex++;
				}
				int num2 = line.Length;
				while (num2 > 0 && (line[num2 - 1] == '\r' || line[num2 - 1] == '\n'))
				{
					num2--;
				}
				if (charIndex > num2)
				{
					charIndex = num2;
				}
				caretX = charIndex * num;
				return;
			}
			Uniscribe.Hresult hresult = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length, line.Length * 3 / 2 + 1, -1, _analyseFlags, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref _tabDef, IntPtr.Zero, out var ssa);
			if (hresult != 0)
			{
				throw new Exception("ScriptStringAnalyse error:" + hresult);
			}
			// Returns the character under x and whether x lies on its trailing half; a trailing
			// hit puts the caret after that character. Each error path frees the analysis before
			// throwing.
			hresult = Uniscribe.ScriptStringXtoCP(ssa, x, out charIndex, out var iTrailing);
			if (hresult != 0)
			{
				Uniscribe.ScriptStringFree(ref ssa);
				throw new Exception("ScriptStringXtoCP error:" + hresult);
			}
			int iCharPos = charIndex;
			bool fTrailing = iTrailing != 0;
			if (fTrailing && charIndex < line.Length)
			{
				charIndex++;
			}
			// Past the end there is no character to measure, so the caret sits at the trailing
			// edge of the last character.
			if (charIndex >= line.Length)
			{
				fTrailing = true;
				iCharPos = line.Length - 1;
			}
			hresult = Uniscribe.ScriptStringCPtoX(ssa, iCharPos, fTrailing, out caretX);
			if (hresult != 0)
			{
				Uniscribe.ScriptStringFree(ref ssa);
				throw new Exception("ScriptStringCPtoX error:" + hresult);
			}
			hresult = Uniscribe.ScriptStringFree(ref ssa);
			if (hresult != 0)
			{
				throw new Exception("ScriptStringFree error:" + hresult);
			}
		}
		finally
		{
			Uniscribe.SelectObject(hdc, intPtr);
		}
	}

	public int GetLineWidth(IntPtr hdc, string line)
	{
		if (line.Length == 0)
		{
			return 0;
		}
		IntPtr intPtr = Uniscribe.SelectObject(hdc, _hFont);
		try
		{
			if (IsSimple(line) && _isFixedWidth)
			{
				// Grid width is one cell per character, line breaks included.
				return CalculateLetterWidth(hdc) * line.Length;
			}
			Uniscribe.Hresult hresult = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length, line.Length * 3 / 2 + 1, -1, _analyseFlags, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref _tabDef, IntPtr.Zero, out var ssa);
			if (hresult != 0)
			{
				throw new Exception("ScriptStringAnalyse error:" + hresult);
			}
			int cx = ((Uniscribe.Size)Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(ssa), typeof(Uniscribe.Size))).cx;
			hresult = Uniscribe.ScriptStringFree(ref ssa);
			if (hresult != 0)
			{
				throw new Exception("ScriptStringFree error:" + hresult);
			}
			return cx;
		}
		finally
		{
			Uniscribe.SelectObject(hdc, intPtr);
		}
	}

	/// <summary>
	/// Line height is the analysed height of "A" in the cached font.
	/// </summary>
	public int GetLineHeight(IntPtr hdc)
	{
		string line = "A";
		IntPtr intPtr = Uniscribe.SelectObject(hdc, _hFont);
		Uniscribe.Hresult hresult = Uniscribe.ScriptStringAnalyse(hdc, line, line.Length, line.Length * 3 / 2 + 1, -1, _analyseFlags, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref _tabDef, IntPtr.Zero, out var ssa);
		if (hresult != 0)
		{
			throw new Exception("ScriptStringAnalyse error:" + hresult);
		}
		int cy = ((Uniscribe.Size)Marshal.PtrToStructure(Uniscribe.ScriptString_pSize(ssa), typeof(Uniscribe.Size))).cy;
		hresult = Uniscribe.ScriptStringFree(ref ssa);
		if (hresult != 0)
		{
			throw new Exception("ScriptStringFree error:" + hresult);
		}
		Uniscribe.SelectObject(hdc, intPtr);
		return cy;
	}
}
