/*
 * Draws text onto a GDI device context, colouring each span with the formats an
 * ICharacterFormatProvider reports. The Font setter caches a GDI font handle and frees the
 * previous one; it also marks the font fixed-width when "i" and "w" measure alike. The finalizer
 * frees the last handle. DrawGlyphs selects the handle into the context, then either takes
 * DrawFormattedText's fixed-cell path or draws the text run by run, restoring the old font
 * afterwards. Both paths rebuild the shared formatRuns list on each call, and can paint the rest
 * of the line up to the clip's right edge.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using ZalriLio.Shared.Controls;

internal sealed partial class GdiFormattedTextPainter
{
	private Font font;
	private IntPtr hFont;
	private bool isFixedWidthFont;
	private ArrayList formatRuns = new ArrayList();
	private GdiNative.NativeVersion nativeVersion = new GdiNative.NativeVersion(0, 4, 0);

	public Font Font
	{
		get
		{
			return font;
		}
		set
		{
			font = value;
			// The old handle is kept until the new one exists, then deleted so replacing the font
			// does not leak a GDI object.
			IntPtr oldHFont = hFont;
			hFont = font.ToHfont();
			if (oldHFont != IntPtr.Zero)
			{
				DeleteGdiObject(oldHFont);
			}
			using (Image image = new Bitmap(1, 1))
			{
				using (Graphics graphics = Graphics.FromImage(image))
				{
					SizeF sizeF = graphics.MeasureString("i", this.font);
					SizeF sizeF2 = graphics.MeasureString("w", this.font);
					// A narrow and a wide glyph only share a width in a monospaced font.
					isFixedWidthFont = (sizeF.Width == sizeF2.Width);
				}
			}
		}
	}

	[DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
	private static extern bool GetTextExtentPoint32W(IntPtr hdc, [MarshalAs(UnmanagedType.LPWStr)] string lpString, int cbString, out GdiNative.NativeSize lpSize);

	[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
	private static extern bool DeleteGdiObject(IntPtr hObject);

	public GdiFormattedTextPainter(Font font)
	{
		Font = font;
	}

	~GdiFormattedTextPainter()
	{
		if (hFont != IntPtr.Zero)
		{
			DeleteGdiObject(hFont);
		}
	}

	public void DrawGlyphs(IntPtr hdc, string text, ICharacterFormatProvider formatProvider, int x, int y, int height, Rectangle clipRect, bool fillToRight)
	{
		// Empty text draws nothing, not even the fill to the right.
		if (text.Length == 0)
		{
			return;
		}
		IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		try
		{
			if (isFixedWidthFont && CanDrawMonospaced(text))
			{
				DrawFormattedText(hdc, text, formatProvider, x, y, height, clipRect, fillToRight);
				return;
			}
			// A tab spans eight spaces, so a 7-pixel space gives a 56-pixel tab.
			int tabWidth = GetSpaceWidth(hdc) * 8;
			BuildFormatRuns(text, formatProvider);
			long runWidth;
			int currentX = x;
			for (int i = 0; i < formatRuns.Count; i++)
			{
				FormatRun run = (FormatRun)formatRuns[i];
				DrawRun(hdc, clipRect, currentX, y, text.Substring(run.Start, run.Length), run, x, tabWidth, out runWidth);
				currentX += (int)runWidth;
				// Once drawing passes the clip's right edge, later runs would be invisible, so the
				// loop stops.
				if (currentX > clipRect.Right)
				{
					break;
				}
			}
			if (fillToRight && currentX < clipRect.Right)
			{
				// The fill takes the last run's back colour whether or not that run is selected.
				Color backColor = ((FormatRun)formatRuns[formatRuns.Count - 1]).Format.BackColor;
				FillBackground(hdc, clipRect, backColor, currentX, y, clipRect.Right - currentX, height);
			}
		}
		finally
		{
			GdiNative.SelectObject(hdc, oldFont);
		}
	}

	private int GetSpaceWidth(IntPtr hdc)
	{
		GdiNative.NativeSize size;
		GetTextExtentPoint32W(hdc, " ", 1, out size);
		return size.Width;
	}

	public void DrawFormattedText(IntPtr hdc, string text, ICharacterFormatProvider formatProvider, int x, int y, int height, Rectangle clipRect, bool fillToRight)
	{
		int charWidth = GetSpaceWidth(hdc);
		if (text.Length == 0)
		{
			return;
		}
		GdiNative.NativeRect drawRect = new GdiNative.NativeRect(clipRect);
		// Only the cells under the clip are drawn, with one spare cell on each side. Example: clip
		// 100 to 180, x 20, 8-pixel cells gives 80/8-1 = 9 and 160/8+1 = 21, then clamped to the
		// text.
		int firstChar = (clipRect.Left - x) / charWidth - 1;
		int lastChar = (clipRect.Right - x) / charWidth + 1;
		if (firstChar < 0)
		{
			firstChar = 0;
		}
		if (lastChar >= text.Length)
		{
			lastChar = text.Length - 1;
		}
		int visibleCount = lastChar - firstChar + 1;
		int currentX = x + charWidth * firstChar;
		if (visibleCount > 0)
		{
			formatRuns.Clear();
			// The provider is moved to the first visible cell, and the loop below asks for formats
			// no further than lastChar.
			formatProvider.MoveTo(firstChar);
			while (formatProvider.GetNextFormat(lastChar))
			{
				CharacterFormat currentFormat = formatProvider.CurrentFormat;
				formatRuns.Add(new FormatRun(currentFormat.Start, currentFormat));
			}
			for (int i = 0; i < formatRuns.Count; i++)
			{
				FormatRun run = (FormatRun)formatRuns[i];
				// The last run ends at lastChar; every other run ends where the next one starts.
				if (i >= formatRuns.Count - 1)
				{
					run.Length = lastChar + 1 - run.Start;
				}
				else
				{
					FormatRun nextRun = (FormatRun)formatRuns[i + 1];
					run.Length = nextRun.Start - run.Start;
				}
			}
			foreach (FormatRun run in formatRuns)
			{
				if (run.Length > 0)
				{
					CharacterFormat format = run.Format;
					GdiNative.GdiColor backColor;
					GdiNative.GdiColor foreColor;
					if (format.Selected)
					{
						backColor = new GdiNative.GdiColor(SystemColors.Highlight);
						foreColor = new GdiNative.GdiColor(SystemColors.HighlightText);
					}
					else
					{
						backColor = new GdiNative.GdiColor(format.BackColor);
						foreColor = new GdiNative.GdiColor(format.ForeColor);
					}
					GdiNative.GdiColor oldBackColor = GdiNative.SetBkColor(hdc, backColor);
					GdiNative.GdiColor oldForeColor = GdiNative.SetTextColor(hdc, foreColor);
					GdiNative.BackgroundMode oldMode = GdiNative.BackgroundMode.Opaque;
					// With a transparent back colour, GDI must not paint the cell background, so
					// the mode is switched and restored after drawing.
					if (format.BackColor == Color.Transparent)
					{
						oldMode = GdiNative.SetBkMode(hdc, GdiNative.BackgroundMode.Transparent);
					}
					string runText = text.Substring(run.Start, run.Length);
					// Line breaks are drawn as blank cells so each character keeps one fixed-width
					// slot.
					runText = runText.Replace('\r', ' ');
					runText = runText.Replace('\n', ' ');
					// drawRect starts as the clip and is narrowed per run: its left edge moves up
					// to the run's start and its right edge never passes the clip.
					if (drawRect.Left < currentX)
					{
						drawRect.Left = currentX;
					}
					int runWidth = run.Length * charWidth;
					if (drawRect.Left + runWidth > clipRect.Right)
					{
						drawRect.Right = clipRect.Right;
					}
					else if (drawRect.Left > currentX + runWidth)
					{
						drawRect.Right = drawRect.Left;
					}
					else
					{
						drawRect.Right = currentX + runWidth;
					}
					// Every glyph advances by the space width, forcing the text onto a fixed grid.
					int[] charWidths = new int[runText.Length];
					for (int i = 0; i < charWidths.Length; i++)
					{
						charWidths[i] = charWidth;
					}
					GdiNative.TextDrawFlags flags;
					// Selected runs are always painted opaque so the highlight colour shows.
					if (format.BackColor == Color.Transparent && !format.Selected)
					{
						flags = GdiNative.TextDrawFlags.Clipped;
					}
					else
					{
						flags = GdiNative.TextDrawFlags.Opaque | GdiNative.TextDrawFlags.Clipped;
					}
					ExtTextOut(hdc, currentX, y, flags, ref drawRect, runText, (uint)run.Length, charWidths);
					GdiNative.SetBkColor(hdc, oldBackColor);
					GdiNative.SetTextColor(hdc, oldForeColor);
					if (format.BackColor == Color.Transparent)
					{
						GdiNative.SetBkMode(hdc, oldMode);
					}
					currentX += runWidth;
				}
			}
		}
		// The fill starts after the whole text, not after the last drawn run, since drawing may
		// have stopped at lastChar.
		currentX = x + text.Length * charWidth;
		if (fillToRight)
		{
			// Moving to the last character makes the provider report that character's format for
			// the fill.
			formatProvider.MoveTo(text.Length - 1);
			if (formatProvider.GetNextFormat(text.Length))
			{
				CharacterFormat lastFormat = formatProvider.CurrentFormat;
				Color backColor = lastFormat.BackColor;
				FillBackground(hdc, clipRect, backColor, currentX, y, clipRect.Right - currentX, height);
			}
		}
	}

	/// <summary>
	/// Reads formats from wherever the provider currently stands, without calling MoveTo. Lengths
	/// run to the next start, and the last run reaches the end of the text. Example: starts 0, 5
	/// and 9 in 12 characters give lengths 5, 4 and 3.
	/// </summary>
	private void BuildFormatRuns(string text, ICharacterFormatProvider formatProvider)
	{
		formatRuns.Clear();
		while (formatProvider.GetNextFormat(text.Length))
		{
			CharacterFormat currentFormat = formatProvider.CurrentFormat;
			formatRuns.Add(new FormatRun(currentFormat.Start, currentFormat));
		}
		for (int i = 0; i < formatRuns.Count; i++)
		{
			FormatRun run = (FormatRun)formatRuns[i];
			if (i >= formatRuns.Count - 1)
			{
				run.Length = text.Length - run.Start;
			}
			else
			{
				FormatRun nextRun = (FormatRun)formatRuns[i + 1];
				run.Length = nextRun.Start - run.Start;
			}
		}
	}

	private void FillBackground(IntPtr hdc, Rectangle clipRect, Color color, int x, int y, int width, int height)
	{
		Rectangle area = Rectangle.Intersect(clipRect, new Rectangle(x, y, width, height));
		GdiNative.NativeRect nativeArea = new GdiNative.NativeRect(area);
		// The area is clipped first; an empty intersection paints nothing.
		if (area.Width <= 0 || area.Height <= 0)
		{
			return;
		}
		GdiNative.GdiColor backColor = new GdiNative.GdiColor(color);
		GdiNative.GdiColor oldBackColor = GdiNative.SetBkColor(hdc, backColor);
		// ExtTextOut with Opaque and no string just fills the rectangle with the background
		// colour.
		GdiNative.ExtTextOut(hdc, 0, 0, GdiNative.TextDrawFlags.Opaque, ref nativeArea, IntPtr.Zero, 0u, IntPtr.Zero);
		GdiNative.SetBkColor(hdc, oldBackColor);
	}

	/// <summary>
	/// Length stays 0 until a run builder sets it from the next run's start.
	/// </summary>
	internal class FormatRun
	{
		public int Start;
		public int Length;
		public CharacterFormat Format;

		public FormatRun(int start, CharacterFormat characterFormat)
		{
			this.Start = start;
			this.Length = 0;
			Format = characterFormat;
		}
	}
}
