/*
 * Wraps Win32 user32, gdi32, kernel32 and winspool calls in small static helpers for window
 * styles, placement and opacity, GDI text drawing, keyboard state, system time, message-pumping
 * waits, floating-point control and printer setup. Most helpers take a native handle from a
 * WinForms object, call one or two imported functions and turn the result into a managed type such
 * as Color, Rectangle or DialogResult. DrawTextLines borrows the Graphics HDC, selects its own
 * fonts and colour, draws, then restores the old GDI state before releasing the HDC. KeyPressScope
 * pairs GetKeyToggleState with SetKeyState so a key changes for the length of a using block and is
 * put back only if the scope changed it. The long list of public constants holds message numbers,
 * window-field indexes and single-bit values for combining with |.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace App.Core;

internal class NativeMethods
{
	/// <summary>
	/// Sets a key for the lifetime of the instance and is meant for a using block. The constructor
	/// turns the key on or down only if it is not already, and Dispose undoes only that change.
	/// </summary>
	internal class KeyPressScope : IDisposable
	{
		/// <summary>
		/// True only while this scope has changed the key and not yet put it back. Dispose clears
		/// it, so a second Dispose does nothing.
		/// </summary>
		private bool ownsKeyState;

		private readonly Keys key;

		public KeyPressScope(Keys key)
		{
			// For Caps Lock, Num Lock and Scroll Lock this reads the toggle bit, and for other
			// keys the down bit. If the key is already on or down, the scope leaves it alone now
			// and on Dispose.
			ownsKeyState = !NativeMethods.GetKeyToggleState(key);
			this.key = key;
			if (ownsKeyState)
			{
				NativeMethods.SetKeyState(this.key, true);
			}
		}

		public void Dispose()
		{
			if (ownsKeyState)
			{
				NativeMethods.SetKeyState(key, false);
				ownsKeyState = false;
			}
		}
	}

	/// <summary>
	/// Four ints in Left, Top, Right, Bottom order, passed by ref to DrawText. Right and Bottom are
	/// edge coordinates, not a width or height.
	/// </summary>
	public struct NativeRect
	{
		public int Left;

		public int Top;

		public int Right;

		public int Bottom;
	}

	/// <summary>
	/// Eleven 4-byte ints, 44 bytes in all, which is why SetWindowBounds and GetWindowBounds write
	/// 44 into Length before each call. The Normal* fields hold the restored rectangle as edges.
	/// </summary>
	public struct WindowPlacement
	{
		public int Length;

		public int Flags;

		public int ShowCmd;

		public int MinPositionX;

		public int MinPositionY;

		public int MaxPositionX;

		public int MaxPositionY;

		public int NormalLeft;

		public int NormalTop;

		public int NormalRight;

		public int NormalBottom;
	}

	/// <summary>
	/// Eight ushort fields, 16 bytes, in the order GetSystemTime fills them and SetSystemTime reads
	/// them. Those kernel32 calls work in UTC.
	/// </summary>
	public struct SystemTime
	{
		public ushort Year;

		public ushort Month;

		public ushort DayOfWeek;

		public ushort Day;

		public ushort Hour;

		public ushort Minute;

		public ushort Second;

		public ushort Milliseconds;
	}

	/// <summary>
	/// Holds one handle. WaitForHandle pins an instance so that its address can serve as a handle
	/// array of length one.
	/// </summary>
	internal struct HandleHolder
	{
		public IntPtr Handle;
	}

	public const int WmMouseHover = 673;

	public const int WmNcHitTest = 132;

	public const int WmEraseBkgnd = 20;

	public const int WmPaint = 15;

	public const int WmNcPaint = 133;

	public const int WmMouseMove = 512;

	public const int WmLButtonDown = 513;

	public const int WmLButtonUp = 514;

	public const int WmLButtonDblClk = 515;

	public const int WmRButtonDown = 516;

	public const int WmRButtonUp = 517;

	public const int WmRButtonDblClk = 518;

	public const int WmMButtonDown = 519;

	public const int WmMButtonUp = 520;

	public const int WmMButtonDblClk = 521;

	public const int WmDrawItem = 43;

	public const int WmMeasureItem = 44;

	public const int WmSetFocus = 7;

	public const int WmKillFocus = 8;

	public const int WmLegacyWheelAlt = 335;

	public const int WmMouseWheel = 522;

	public const int WmXButtonDown = 523;

	public const int WmXButtonUp = 524;

	public const int WmXButtonDblClk = 525;

	public const int WmKeyDown = 256;

	/// <summary>
	/// Some constants share a value under two names, for example WmKeyDown and WmKeyDownCode are
	/// both 256 and ExStyleMask equals ExStyleMaskAlt, so either name compares equal.
	/// </summary>
	public const int WmKeyDownCode = 256;

	public const int WmKeyUp = 257;

	public const int WmChar = 258;

	public const int WmDeadChar = 259;

	public const int WmSysKeyDown = 260;

	public const int WmSysKeyUp = 261;

	public const int WmSysChar = 262;

	public const int WmSysDeadChar = 263;

	public const int WmUniChar = 265;

	public const int WmUniCharCode = 265;

	public const int WordMask = 65535;

	public const int UnitValue = 1;

	public const uint FlagNone = 0u;

	public const uint FlagNoneAlt = 0u;

	/// <summary>
	/// Each FlagBitN constant is the single bit N, from 1 up to 2097152, so several can be OR-ed
	/// into one uint without overlapping.
	/// </summary>
	public const uint FlagBit1 = 1u;

	public const uint FlagBit2 = 2u;

	public const uint FlagBit4 = 4u;

	public const uint FlagBit8 = 8u;

	public const uint FlagBit16 = 16u;

	public const uint FlagBit32 = 32u;

	public const uint FlagBit64 = 64u;

	public const uint FlagBit128 = 128u;

	public const uint FlagBit256 = 256u;

	public const uint FlagBit512 = 512u;

	public const uint FlagBit1024 = 1024u;

	public const uint FlagBit2048 = 2048u;

	public const uint FlagBit4096 = 4096u;

	public const uint FlagBit8192 = 8192u;

	public const uint FlagBit16384 = 16384u;

	public const uint FlagBit32768 = 32768u;

	public const uint FlagBit65536 = 65536u;

	public const uint FlagBit131072 = 131072u;

	public const uint FlagBit262144 = 262144u;

	public const uint FlagBit524288 = 524288u;

	public const uint FlagBit1048576 = 1048576u;

	public const uint FlagBit2097152 = 2097152u;

	/// <summary>
	/// These negative indexes select fixed window fields for GetWindowLongSafe and
	/// SetWindowLongSafe. SetControlOpacity reads and writes the GwlExStyle field (-20).
	/// </summary>
	public const int WndProcIndex = -4;

	public const int GwlHInstance = -6;

	public const int GwlHwndParent = -8;

	public const int GwlId = -12;

	public const int GwlStyle = -16;

	public const int GwlExStyle = -20;

	public const int GwlUserData = -21;

	public const int ZeroIndex = 0;

	public const uint SignBitFlag = 2147483648u;

	public const int ChildStyle = 1073741824;

	public const int DisabledStyle = 536870912;

	public const int VisibleStyle = 268435456;

	public const int StyleBit134217728 = 134217728;

	public const int StyleBit67108864 = 67108864;

	public const int StyleBit33554432 = 33554432;

	public const int StyleBit16777216 = 16777216;

	public const int StyleBit12582912 = 12582912;

	public const int StyleBit8388608 = 8388608;

	public const int StyleBit4194304 = 4194304;

	public const int StyleBit2097152 = 2097152;

	public const int StyleBit1048576 = 1048576;

	public const int StyleBit524288 = 524288;

	public const int StyleBit262144 = 262144;

	public const int StyleBit131072 = 131072;

	public const int StyleBit65536 = 65536;

	public const int StyleBitAlt131072 = 131072;

	public const int StyleBitAlt65536 = 65536;

	public const int ZeroFlagA = 0;

	public const int StyleBit536870912Alt = 536870912;

	public const int StyleBit262144Alt = 262144;

	public const int ExStyleMask = 13565952;

	public const int ExStyleMaskAlt = 13565952;

	public const uint StyleMaskHigh = 2156396544u;

	public const int StyleBit1073741824Alt = 1073741824;

	public const int FlagBit1Alt = 1;

	public const int FlagBit4Alt = 4;

	public const int FlagBit8Alt = 8;

	public const int FlagBit16Alt = 16;

	public const int FlagBit32Alt = 32;

	public const int FlagBit64Alt = 64;

	public const int FlagBit128Alt = 128;

	public const int FlagBit256Alt = 256;

	public const int FlagBit512Alt = 512;

	public const int FlagBit1024Alt = 1024;

	public const int FlagBit4096Alt = 4096;

	public const int ZeroFlagB = 0;

	public const int FlagBit8192Alt = 8192;

	public const int ZeroFlagC = 0;

	public const int FlagBit16384Alt = 16384;

	public const int ZeroFlagD = 0;

	public const int FlagBit65536Alt = 65536;

	public const int FlagBit131072Alt = 131072;

	public const int FlagBit262144Alt = 262144;

	public const int MaskBits768 = 768;

	public const int MaskBits392 = 392;

	public const int FlagBit524288Alt = 524288;

	public const int FlagBit1048576Alt = 1048576;

	public const int FlagBit4194304Alt = 4194304;

	public const int FlagBit33554432Alt = 33554432;

	public const int FlagBit134217728Alt = 134217728;

	public const int ValueOne = 1;

	public const int ValueTwo = 2;

	public const int ModeOne = 1;

	public const int ModeTwo = 2;

	public const int ModeThree = 3;

	public const int ModeFour = 4;

	public const int ModeFive = 5;

	public const int KindOne = 1;

	public const int KindTwo = 2;

	public const int KindFour = 4;

	public const int OptionOne = 1;

	public const int OptionTwo = 2;

	public const int OptionFour = 4;

	public const int OptionEight = 8;

	public const int OptionSixteen = 16;

	public const int OptionThirtyTwo = 32;

	public const int OptionFourThousandNinetySix = 4096;

	public const int OptionSixtyFour = 64;

	public const int OptionOneTwentyEight = 128;

	public const int OptionTwoFiftySix = 256;

	public const int OptionFiveTwelve = 512;

	public const int StateZero = 0;

	public const int StateOne = 1;

	public const int StateTwo = 2;

	public const int StateThree = 3;

	public const int StateFour = 4;

	public const int StateFive = 5;

	public const int StateSix = 6;

	public const int StateSixAlt = 6;

	public const int StateThirtyTwo = 32;

	public const int MaskBits204 = 204;

	public const int MaskBits12 = 12;

	public const int MaskBits44 = 44;

	public const int CountFive = 5;

	public const int CountThree = 3;

	public const int CountZero = 0;

	public const int FlagBit128Value = 128;

	public const int NegativeOne = -1;

	public const int MaskBits192 = 192;

	public const int StatusPending258 = 258;

	public const int ValueOneAlt = 1;

	public const int ValueTwoAlt = 2;

	public const int ValueFourAlt = 4;

	public const int ValueEightAlt = 8;

	public const int ValueSixteenAlt = 16;

	public const int ValueThirtyTwoAlt = 32;

	public const int ValueSixtyFourAlt = 64;

	public const int ValueOneTwentyEightAlt = 128;

	public const int ValueTwoFiftySixAlt = 256;

	public const int ValueOneThousandTwentyFourAlt = 1024;

	public const int MaskSix = 6;

	public const int MaskBits1031 = 1031;

	public const int MaskBits1215 = 1215;

	public const int MaskBits1279 = 1279;

	public const int MaskBits61536 = 61536;

	public const int ZeroStateA = 0;

	public const int OneThousandTwentyFourState = 1024;

	public const int ZeroStateB = 0;

	public const int StateOneAlt = 1;

	public const int StateTwoAlt = 2;

	/// <summary>
	/// These private values are combined only into DefaultControlWord for
	/// ResetFloatingPointPrecision.
	/// </summary>
	private const int RoundNear = 0;

	private const int Precision53 = 65536;

	private const int ExceptionInvalid = 16;

	private const int ExceptionUnderflow = 2;

	private const int ExceptionZeroDivide = 8;

	private const int ExceptionOverflow = 4;

	private const int ExceptionInexact = 1;

	private const int ExceptionDenormal = 524288;

	/// <summary>
	/// Equals ExceptionDenormal | Precision53 | the five exception bits | RoundNear: 524288 + 65536
	/// + (16 + 8 + 4 + 2 + 1) + 0 = 589855.
	/// </summary>
	private const int DefaultControlWord = 589855;

	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern int SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll", EntryPoint = "PostMessage")]
	public static extern int PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// Same entry point as PostMessage, but the lParam string is marshalled as a native string
	/// pointer whose character width follows CharSet.Auto.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
	public static extern int PostMessage2(IntPtr hWnd, uint msg, IntPtr wParam, string lParam);

	[DllImport("user32.dll", EntryPoint = "GetDC")]
	public static extern IntPtr GetDC(IntPtr hWnd);

	[DllImport("user32.dll", EntryPoint = "ReleaseDC")]
	public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

	[DllImport("gdi32.dll", EntryPoint = "GetClipRgn")]
	public static extern int GetClipRgn(IntPtr hdc, IntPtr hRgn);

	[DllImport("gdi32.dll", EntryPoint = "SelectClipRgn")]
	public static extern int SelectClipRgn(IntPtr hdc, IntPtr hRgn);

	[DllImport("gdi32.dll", EntryPoint = "CreateRectRgn")]
	public static extern IntPtr CreateRectRgn(int left, int top, int right, int bottom);

	[DllImport("user32.dll", EntryPoint = "DrawText", CharSet = CharSet.Auto)]
	public static extern int DrawText(IntPtr hdc, string text, int length, ref NativeRect rect, uint format);

	[DllImport("gdi32.dll", EntryPoint = "SelectObject")]
	public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

	[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
	private static extern bool DeleteObject(IntPtr hObject);

	[DllImport("gdi32.dll", EntryPoint = "SetTextColor")]
	public static extern uint SetTextColor(IntPtr hdc, uint color);

	[DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
	public static extern int SetBkMode(IntPtr hdc, int mode);

	[DllImport("gdi32.dll", EntryPoint = "GetPixel")]
	public static extern uint GetPixel(IntPtr hdc, int x, int y);

	[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
	public static extern IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr value);

	[DllImport("user32.dll", EntryPoint = "GetWindow", CharSet = CharSet.Auto)]
	public static extern IntPtr GetWindow(IntPtr hWnd, uint command);

	[DllImport("user32.dll", EntryPoint = "ValidateRect")]
	public static extern int ValidateRect(IntPtr hWnd, IntPtr rect);

	[DllImport("user32.dll", EntryPoint = "SetLayeredWindowAttributes", CharSet = CharSet.Auto)]
	public static extern int SetLayeredWindowAttributes(IntPtr hWnd, uint colorKey, byte alpha, uint flags);

	[DllImport("user32.dll", EntryPoint = "SetWindowPlacement", ExactSpelling = true, CharSet = CharSet.Auto)]
	public static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowPlacement placement);

	[DllImport("user32.dll", EntryPoint = "GetWindowPlacement", ExactSpelling = true, CharSet = CharSet.Auto)]
	public static extern int GetWindowPlacement(IntPtr hWnd, ref WindowPlacement placement);

	[DllImport("user32.dll", EntryPoint = "MsgWaitForMultipleObjectsEx", SetLastError = true)]
	public static extern uint MsgWaitForMultipleObjectsEx(uint count, IntPtr handles, uint milliseconds, uint wakeMask, uint flags);

	[DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
	public static extern bool EnableMenuItem(IntPtr hMenu, uint itemId, uint enable);

	[DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
	public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

	[DllImport("user32.dll", EntryPoint = "SetKeyboardState")]
	public static extern int SetKeyboardState([In] byte[] keyState);

	[DllImport("user32.dll", EntryPoint = "GetKeyboardState")]
	public static extern int GetKeyboardState([Out] byte[] keyState);

	/// <summary>
	/// Bound to a specific C runtime DLL. If that DLL can't be loaded, the call throws, which
	/// ResetFloatingPointPrecision catches.
	/// </summary>
	[DllImport("msvcr71.dll", EntryPoint = "_controlfp", CallingConvention = CallingConvention.Cdecl)]
	public static extern int _controlfp(int newControl, int mask);

	[DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", CharSet = CharSet.Auto)]
	private static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int index);

	[DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
	private static extern int SetWindowLong(IntPtr hWnd, int index, int value);

	[DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
	private static extern int GetWindowLong(IntPtr hWnd, int index);

	[DllImport("kernel32.dll", EntryPoint = "GetSystemTime")]
	private static extern void GetSystemTime(ref SystemTime time);

	[DllImport("kernel32.dll", EntryPoint = "SetSystemTime")]
	private static extern uint SetSystemTime(ref SystemTime time);

	[DllImport("winspool.Drv", EntryPoint = "DocumentPropertiesW", ExactSpelling = true, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	private static extern int DocumentPropertiesW(IntPtr hWnd, IntPtr hPrinter, [MarshalAs(UnmanagedType.LPWStr)] string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode);

	[DllImport("kernel32.dll", EntryPoint = "GlobalLock")]
	private static extern IntPtr GlobalLock(IntPtr hMem);

	[DllImport("kernel32.dll", EntryPoint = "GlobalUnlock")]
	private static extern bool GlobalUnlock(IntPtr hMem);

	[DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
	private static extern bool GlobalFree(IntPtr hMem);

	/// <summary>
	/// Tries the pointer-sized GetWindowLongPtr export first. Any exception from it, such as a
	/// missing entry point, falls back to the 32-bit GetWindowLong, whose int result is widened to
	/// IntPtr.
	/// </summary>
	public static IntPtr GetWindowLongSafe(IntPtr hWnd, int index)
	{
		IntPtr result;
		try
		{
			result = GetWindowLongPtr(hWnd, index);
		}
		catch
		{
			result = (IntPtr)GetWindowLong(hWnd, index);
		}
		return result;
	}

	/// <summary>
	/// Follows the same fallback as GetWindowLongSafe. The fallback passes the value cut to int, so
	/// only the low 32 bits reach the window. Returns whatever the native call returns.
	/// </summary>
	public static IntPtr SetWindowLongSafe(IntPtr hWnd, int index, IntPtr value)
	{
		IntPtr result;
		try
		{
			result = SetWindowLongPtr(hWnd, index, value);
		}
		catch
		{
			result = (IntPtr)SetWindowLong(hWnd, index, (int)value);
		}
		return result;
	}

	/// <summary>
	/// Unpacks a GDI colour value laid out as 0x00BBGGRR, red in the low byte. For example,
	/// 0x00336699 gives R=153, G=102, B=51. The top byte is ignored, and the alpha is 255.
	/// </summary>
	public static Color ToColor(uint value)
	{
		return Color.FromArgb((int)(value & 0xFF), (int)((value >> 8) & 0xFF), (int)((value >> 16) & 0xFF));
	}

	/// <summary>
	/// Draws each string of lines as one GDI text line, stacked downward inside bounds. A line
	/// tagged with "&lt;alt&gt;" uses altFont. Vertical alignment is computed here by measuring all
	/// lines first, because the per-line DrawText call cannot align a block of lines.
	/// </summary>
	public static void DrawTextLines(string[] lines, Graphics graphics, Font font, Font altFont, Brush brush, Rectangle bounds, StringFormat format, bool endEllipsis)
	{
		// Only a SolidBrush supplies a colour. Any other brush type draws in the system
		// window-text colour.
		Color color = SystemColors.WindowText;
		if (brush is SolidBrush)
		{
			color = ((SolidBrush)brush).Color;
		}
		IntPtr hdc = graphics.GetHdc();
		// ToHfont creates new GDI fonts owned by this method, and both are deleted at the end
		// after the old font is reselected.
		IntPtr hFont = font.ToHfont();
		IntPtr hAltFont = altFont.ToHfont();
		// Packs the colour back into 0x00BBGGRR. For example, R=255, G=128, B=0 becomes
		// 0x000080FF.
		uint colorRef = color.R;
		colorRef |= (uint)color.G << 8;
		colorRef |= (uint)color.B << 16;
		uint oldColor = SetTextColor(hdc, colorRef);
		// Mode 1 (transparent) is passed to SetBkMode here. The previous mode, colour and font are
		// captured so they can be put back before the HDC is released.
		int oldBkMode = SetBkMode(hdc, 1);
		IntPtr oldFont = SelectObject(hdc, hFont);
		NativeRect rect = default(NativeRect);
		rect.Left = bounds.Left;
		rect.Top = bounds.Top;
		rect.Right = bounds.Right;
		rect.Bottom = bounds.Bottom;
		// Starts from bit 32 and adds the horizontal and vertical alignment bits from
		// GetDrawTextAlignment.
		uint flags = 32u;
		flags |= GetDrawTextAlignment(format);
		// Clears bits 4 and 8, the vertical alignment bits GetDrawTextAlignment adds for Center
		// and Far. Vertical placement is done by moving rect.Top instead.
		flags &= 0xFFFFFFF3;
		if (endEllipsis)
		{
			flags |= 32768u;
		}
		// Once set, this is never reset. After the first tagged line, every untagged line
		// reselects the base font, and the value carries from the measuring pass into the drawing
		// pass.
		bool altSelected = false;
		// Lines are measured only when the block is not top-aligned, because a top-aligned block
		// can start at bounds.Top directly.
		if (format.LineAlignment != StringAlignment.Near)
		{
			int totalHeight = 0;
			foreach (string text in lines)
			{
				string line = text;
				// Drops the 5-character prefix and 6 more characters from the end. For example,
				// the 13-character "<alt>Hi</alt>" yields "Hi". A tagged line shorter than 11
				// characters makes Substring throw.
				if (line.StartsWith("<alt>"))
				{
					line = line.Substring(5, line.Length - 11);
					SelectObject(hdc, hAltFont);
					altSelected = true;
				}
				else if (altSelected)
				{
					SelectObject(hdc, hFont);
				}
				// Bit 1024 is added only in this pass and nothing is drawn, but the call may write
				// a measured size into rect. For that reason, rect is reset to bounds after every
				// line. The returned heights are summed.
				totalHeight += DrawText(hdc, line, line.Length, ref rect, flags | 1024u);
				rect.Left = bounds.Left;
				rect.Top = bounds.Top;
				rect.Right = bounds.Right;
				rect.Bottom = bounds.Bottom;
			}
			switch (format.LineAlignment)
			{
			case StringAlignment.Far:
				rect.Top = bounds.Bottom - totalHeight;
				break;
			case StringAlignment.Center:
				// Centres the block. For example, bounds.Height 100 and totalHeight 30 move Top
				// down by 50 - 15 = 35. The Max(1, …) keeps a zero height from giving a negative
				// term.
				rect.Top += Math.Max(1, bounds.Height) / 2 - Math.Max(1, totalHeight) / 2;
				break;
			}
		}
		// The drawing pass starts at the rect.Top chosen above, which is bounds.Top when the block
		// is top-aligned.
		foreach (string text in lines)
		{
			string line = text;
			if (line.StartsWith("<alt>"))
			{
				line = line.Substring(5, line.Length - 11);
				SelectObject(hdc, hAltFont);
				altSelected = true;
			}
			else if (altSelected)
			{
				// If the measuring pass ended with the alt font selected, this reselects the base
				// font for the first untagged line.
				SelectObject(hdc, hFont);
			}
			int height = DrawText(hdc, line, line.Length, ref rect, flags);
			// Each drawn line pushes the next one down by its returned height. Bottom stays at
			// bounds.Bottom, so lines past it may be clipped by DrawText.
			if (height != 0)
			{
				rect.Top += height;
			}
		}
		// Restores background mode, colour and font before deleting the created fonts. The font
		// must be deselected first so the HFONTs being deleted are not still selected into the
		// HDC. The HDC is released last.
		SetBkMode(hdc, oldBkMode);
		SetTextColor(hdc, oldColor);
		SelectObject(hdc, oldFont);
		DeleteObject(hFont);
		DeleteObject(hAltFont);
		graphics.ReleaseHdc(hdc);
	}

	/// <summary>
	/// ORs flags into the style using the pointer width. On 64-bit, flags is widened to long first.
	/// For example, style 0x10 with 524288 gives 0x80010.
	/// </summary>
	public static IntPtr AddWindowStyle(IntPtr style, int flags)
	{
		if (IntPtr.Size == 4)
		{
			style = (IntPtr)((int)style | flags);
		}
		else
		{
			style = (IntPtr)((long)style | (long)flags);
		}
		return style;
	}

	/// <summary>
	/// Clears the given bits the same way. For example, style 0x80010 with 524288 gives 0x10.
	/// </summary>
	public static IntPtr RemoveWindowStyle(IntPtr style, int flags)
	{
		if (IntPtr.Size == 4)
		{
			style = (IntPtr)((int)style & ~flags);
		}
		else
		{
			style = (IntPtr)((long)style & ~(long)flags);
		}
		return style;
	}

	/// <summary>
	/// Takes opacity as a percent. 0 clears the ex-style bit 524288 instead of setting a zero
	/// alpha, and any other value sets that bit and then a layered alpha. Exceptions from
	/// SetLayeredWindowAttributes are swallowed. Invalidate then Update forces a repaint right
	/// away.
	/// </summary>
	public static void SetControlOpacity(Control control, int opacity)
	{
		IntPtr handle = control.Handle;
		IntPtr style = GetWindowLongSafe(handle, GwlExStyle);
		if (opacity == 0)
		{
			SetWindowLongSafe(handle, GwlExStyle, RemoveWindowStyle(style, 524288));
		}
		else
		{
			SetWindowLongSafe(handle, GwlExStyle, AddWindowStyle(style, 524288));
			try
			{
				// Scales a percent to a byte with integer division. For example, 50 gives
				// 50*255/100 = 127 and 100 gives 255.
				int alpha = opacity * 255 / 100;
				SetLayeredWindowAttributes(handle, 0u, (byte)alpha, 2u);
			}
			catch
			{
			}
		}
		control.Invalidate();
		control.Update();
	}

	/// <summary>
	/// Replaces each of the ten characters &lt; &gt; : " / \ | ? * . with an underscore. Dots count
	/// too, so "a.txt" becomes "a_txt". A null name throws.
	/// </summary>
	public static string ToSafeFileName(string name)
	{
		return name.Replace('<', '_').Replace('>', '_').Replace(':', '_')
			.Replace('"', '_')
			.Replace('/', '_')
			.Replace('\\', '_')
			.Replace('|', '_')
			.Replace('?', '_')
			.Replace('*', '_')
			.Replace('.', '_');
	}

	/// <summary>
	/// A null url is ignored silently. Any other string goes straight to Process.Start.
	/// </summary>
	public static void OpenUrl(string url)
	{
		if (url == null)
		{
			return;
		}
		System.Diagnostics.Process.Start(url);
	}

	/// <summary>
	/// Sets the restored rectangle and show state in one native call. The given bounds become the
	/// restored rectangle even when the window is shown maximized.
	/// </summary>
	public static void SetWindowBounds(IWin32Window window, Rectangle bounds, FormWindowState state)
	{
		WindowPlacement placement = default(WindowPlacement);
		placement.Flags = 0;
		placement.Length = 44;
		if (state == FormWindowState.Maximized)
		{
			// ShowCmd 3 shows the window maximized, 1 shows it normal and 5 shows it in its
			// current size. The given bounds always become the restored rectangle either way.
			placement.ShowCmd = 3;
		}
		else if (state == FormWindowState.Normal)
		{
			placement.ShowCmd = 1;
		}
		else
		{
			placement.ShowCmd = 5;
		}
		placement.NormalLeft = bounds.Left;
		placement.NormalTop = bounds.Top;
		// Width and height are turned into edges. For example, Left 10 and Width 200 give
		// NormalRight 210.
		placement.NormalRight = bounds.Left + bounds.Width;
		placement.NormalBottom = bounds.Top + bounds.Height;
		SetWindowPlacement(window.Handle, ref placement);
	}

	/// <summary>
	/// Returns the restored (normal) rectangle, not the current one, so a maximized window still
	/// reports its restored bounds. The result of GetWindowPlacement is not checked.
	/// </summary>
	public static Rectangle GetWindowBounds(IWin32Window window)
	{
		WindowPlacement placement = default(WindowPlacement);
		placement.Flags = 0;
		placement.Length = 44;
		GetWindowPlacement(window.Handle, ref placement);
		return new Rectangle(placement.NormalLeft, placement.NormalTop, placement.NormalRight - placement.NormalLeft, placement.NormalBottom - placement.NormalTop);
	}

	/// <summary>
	/// Returns the current UTC time from kernel32 GetSystemTime.
	/// </summary>
	public static SystemTime GetSystemTimeNative()
	{
		SystemTime result = default(SystemTime);
		GetSystemTime(ref result);
		return result;
	}

	/// <summary>
	/// The struct is interpreted as UTC, and the native return value is discarded, so a refused
	/// change goes unreported.
	/// </summary>
	public static void SetSystemTimeNative(SystemTime time)
	{
		SetSystemTime(ref time);
	}

	/// <summary>
	/// Waits on one handle while still letting window messages wake the wait. The handle is pinned
	/// in a HandleHolder, whose address is passed as a one-element array. The pin is always freed
	/// in finally.
	/// </summary>
	public static bool WaitForHandle(WaitHandle waitHandle, int timeout)
	{
		GCHandle pinned = GCHandle.Alloc(new HandleHolder
		{
			Handle = waitHandle.SafeWaitHandle.DangerousGetHandle()
		}, GCHandleType.Pinned);
		try
		{
			// Only a result of 0, meaning the handle was signalled, returns true. A timeout, a
			// message arrival or a failure all return false. A timeout of -1 casts to
			// uint.MaxValue.
			if (MsgWaitForMultipleObjectsEx(1u, pinned.AddrOfPinnedObject(), (uint)timeout, 1279u, 0u) == 0)
			{
				return true;
			}
			return false;
		}
		finally
		{
			pinned.Free();
		}
	}

	/// <summary>
	/// Changes the state of system-menu item 61536 on the window. It passes 0 when enabled is true
	/// and 1 otherwise, and ignores the result.
	/// </summary>
	public static void SetCloseButtonEnabled(IWin32Window window, bool enabled)
	{
		EnableMenuItem(GetSystemMenu(window.Handle, bRevert: false), 61536u, enabled ? 0u : 1u);
	}

	/// <summary>
	/// Reads the thread's 256-byte keyboard state. The Keys value is used directly as the index, so
	/// it must be a plain key code below 256 with no modifier bits.
	/// </summary>
	public static bool GetKeyToggleState(Keys key)
	{
		byte[] array = new byte[256];
		GetKeyboardState(array);
		if (IsToggleKey(key))
		{
			return (array[(int)key] & 1) == 1;
		}
		return (array[(int)key] & 0x80) == 128;
	}

	/// <summary>
	/// Reads the whole state, changes one byte, and writes the whole array back, which affects only
	/// the calling thread's state table. Toggle keys use bit 0, and other keys use bit 7 (128 to
	/// set, mask 127 to clear).
	/// </summary>
	public static void SetKeyState(Keys key, bool down)
	{
		byte[] array = new byte[256];
		GetKeyboardState(array);
		if (IsToggleKey(key))
		{
			if (down)
			{
				array[(int)key] |= 1;
			}
			else
			{
				array[(int)key] &= 254;
			}
		}
		else if (down)
		{
			array[(int)key] |= 128;
		}
		else
		{
			array[(int)key] &= 127;
		}
		SetKeyboardState(array);
	}

	/// <summary>
	/// Sets the x87 control word with mask 1048575, the low 20 bits. Any failure is reported
	/// through AppHost only when errorTitle is non-null, and is otherwise swallowed.
	/// </summary>
	public static void ResetFloatingPointPrecision(string errorTitle)
	{
		try
		{
			_controlfp(DefaultControlWord, 1048575);
		}
		catch (Exception data)
		{
			if (errorTitle != null)
			{
				AppHost.AddErrorMessage(errorTitle, string.Empty, data);
			}
		}
	}

	/// <summary>
	/// Maps horizontal alignment to 0, 1 or 2 and vertical alignment to 0, 4 or 8. For example,
	/// Center/Far gives 1 | 8 = 9.
	/// </summary>
	private static uint GetDrawTextAlignment(StringFormat format)
	{
		uint num = 0u;
		switch (format.Alignment)
		{
		case StringAlignment.Near:
			num |= 0u;
			break;
		case StringAlignment.Center:
			num |= 1u;
			break;
		case StringAlignment.Far:
			num |= 2u;
			break;
		}
		switch (format.LineAlignment)
		{
		case StringAlignment.Near:
			num |= 0u;
			break;
		case StringAlignment.Center:
			num |= 4u;
			break;
		case StringAlignment.Far:
			num |= 8u;
			break;
		}
		return num;
	}

	/// <summary>
	/// Only Caps Lock, Num Lock and Scroll Lock are treated as toggle keys, which decides whether
	/// bit 0 or bit 7 of their state byte is used.
	/// </summary>
	private static bool IsToggleKey(Keys key)
	{
		return key switch
		{
			Keys.Capital => true, 
			Keys.NumLock => true, 
			Keys.Scroll => true, 
			_ => false, 
		};
	}

	/// <summary>
	/// Shows the printer's native document-properties dialog, seeded from the current settings. The
	/// edited DEVMODE is written back only when the dialog returns 1.
	/// </summary>
	public static DialogResult ConfigurePrinter(IntPtr hWnd, PrinterSettings printerSettings, PageSettings pageSettings)
	{
		IntPtr hDevMode = printerSettings.GetHdevmode(pageSettings);
		IntPtr devModePtr = GlobalLock(hDevMode);
		// With a null output and mode 0, the call returns the buffer size needed for the new
		// DEVMODE, and that size sizes the allocation.
		IntPtr newDevMode = Marshal.AllocHGlobal(DocumentPropertiesW(hWnd, IntPtr.Zero, printerSettings.PrinterName, IntPtr.Zero, devModePtr, 0));
		// With mode 14, the call fills newDevMode from the locked input. Its return value decides
		// both whether settings are copied and the DialogResult.
		int result = DocumentPropertiesW(hWnd, IntPtr.Zero, printerSettings.PrinterName, newDevMode, devModePtr, 14);
		// The settings copy the DEVMODE on SetHdevmode, so both of the caller's handles can be
		// freed right afterwards. The settings are applied only when the dialog was accepted.
		GlobalUnlock(hDevMode);
		if (result == 1)
		{
			printerSettings.SetHdevmode(newDevMode);
			printerSettings.DefaultPageSettings.SetHdevmode(newDevMode);
		}
		// Frees the handle from GetHdevmode and the unmanaged buffer on both the accept and cancel
		// paths.
		GlobalFree(hDevMode);
		Marshal.FreeHGlobal(newDevMode);
		if (result != 1)
		{
			return DialogResult.Cancel;
		}
		return DialogResult.OK;
	}
}
