using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ZalriLio.Shared.Controls;

/// <summary>
/// The proportional-font path (each run drawn with its own width, tabs to the next tab stop of
/// eight spaces) and the measuring the text box places its caret and scroll bars with.
/// </summary>
internal sealed partial class GdiFormattedTextPainter
{
	[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "ExtTextOutW")]
	private static extern bool ExtTextOut(IntPtr hdc, int x, int y, GdiNative.TextDrawFlags options, ref GdiNative.NativeRect rect, string text, uint count, int[] dx);

	/// <summary>
	/// The one-cell-per-character path can't place tabs.
	/// </summary>
	private static bool CanDrawMonospaced(string text)
	{
		return text.IndexOf('\t') < 0;
	}

	private void DrawRun(IntPtr hdc, Rectangle clipRect, int x, int y, string text, FormatRun run, int lineLeft, int tabWidth, out long runWidth)
	{
		CharacterFormat format = run.Format;
		GdiNative.GdiColor oldBackColor = GdiNative.SetBkColor(hdc, new GdiNative.GdiColor(format.Selected ? SystemColors.Highlight : format.BackColor));
		GdiNative.GdiColor oldForeColor = GdiNative.SetTextColor(hdc, new GdiNative.GdiColor(format.Selected ? SystemColors.HighlightText : format.ForeColor));
		bool transparent = format.BackColor == Color.Transparent && !format.Selected;
		GdiNative.BackgroundMode oldMode = GdiNative.SetBkMode(hdc, transparent ? GdiNative.BackgroundMode.Transparent : GdiNative.BackgroundMode.Opaque);
		GdiNative.TextDrawFlags flags = transparent ? GdiNative.TextDrawFlags.Clipped : GdiNative.TextDrawFlags.Opaque | GdiNative.TextDrawFlags.Clipped;
		int currentX = x;
		string[] pieces = text.Split('\t');
		for (int i = 0; i < pieces.Length; i++)
		{
			string piece = pieces[i];
			// Every piece after a tab starts at the next tab stop, counted from the line's left.
			if (i > 0)
				currentX = lineLeft + ((currentX - lineLeft) / tabWidth + 1) * tabWidth;
			GdiNative.NativeSize size;
			GetTextExtentPoint32W(hdc, piece, piece.Length, out size);
			GdiNative.NativeRect rect = new GdiNative.NativeRect(Rectangle.Intersect(clipRect, new Rectangle(currentX, y, size.Width, clipRect.Bottom - y)));
			ExtTextOut(hdc, currentX, y, flags, ref rect, piece, (uint)piece.Length, null);
			currentX += size.Width;
		}
		GdiNative.SetBkColor(hdc, oldBackColor);
		GdiNative.SetTextColor(hdc, oldForeColor);
		GdiNative.SetBkMode(hdc, oldMode);
		runWidth = currentX - x;
	}

	public int CalculateLineHeightFromHDC(IntPtr hdc)
	{
		IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		GdiNative.NativeSize size;
		GetTextExtentPoint32W(hdc, " ", 1, out size);
		GdiNative.SelectObject(hdc, oldFont);
		return size.Height;
	}

	public int MeasureTextString(IntPtr hdc, string text)
	{
		return MeasureTextStringToCharIndex(hdc, text, text.Length);
	}

	/// <summary>
	/// The width of the first charIndex characters, tabs expanded as DrawGlyphs draws them.
	/// </summary>
	public int MeasureTextStringToCharIndex(IntPtr hdc, string text, int charIndex)
	{
		IntPtr oldFont = GdiNative.SelectObject(hdc, hFont);
		int tabWidth = GetSpaceWidth(hdc) * 8;
		int width = 0;
		string[] pieces = text.Substring(0, Math.Min(charIndex, text.Length)).Split('\t');
		for (int i = 0; i < pieces.Length; i++)
		{
			if (i > 0)
				width = (width / tabWidth + 1) * tabWidth;
			GdiNative.NativeSize size;
			GetTextExtentPoint32W(hdc, pieces[i], pieces[i].Length, out size);
			width += size.Width;
		}
		GdiNative.SelectObject(hdc, oldFont);
		return width;
	}

	/// <summary>
	/// The character boundary nearest x: its index and its own x.
	/// </summary>
	public void MeasureTextStringAtPosition(IntPtr hdc, string text, int x, out int boundaryX, out int charIndex)
	{
		charIndex = 0;
		boundaryX = 0;
		while (charIndex < text.Length)
		{
			int next = MeasureTextStringToCharIndex(hdc, text, charIndex + 1);
			if (x < (boundaryX + next) / 2)
				break;
			boundaryX = next;
			charIndex++;
		}
	}
}
