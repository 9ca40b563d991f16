using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// The gdi32 text calls and structures GdiFormattedTextPainter draws with.
/// </summary>
internal static class GdiNative
{
	[Flags]
	public enum TextDrawFlags : uint
	{
		Opaque = 0x2,
		Clipped = 0x4
	}

	public enum BackgroundMode
	{
		Transparent = 1,
		Opaque = 2
	}

	/// <summary>
	/// A COLORREF: 0x00BBGGRR.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GdiColor
	{
		public uint Value;

		public GdiColor(Color color)
		{
			Value = (uint)(color.R | color.G << 8 | color.B << 16);
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NativeRect
	{
		public int Left, Top, Right, Bottom;

		public NativeRect(Rectangle rect)
		{
			Left = rect.Left;
			Top = rect.Top;
			Right = rect.Right;
			Bottom = rect.Bottom;
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct NativeSize
	{
		public int Width, Height;
	}

	public struct NativeVersion
	{
		public int Major, Minor, Build;

		public NativeVersion(int major, int minor, int build)
		{
			Major = major;
			Minor = minor;
			Build = build;
		}
	}

	[DllImport("gdi32.dll")]
	public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

	[DllImport("gdi32.dll")]
	public static extern GdiColor SetBkColor(IntPtr hdc, GdiColor color);

	[DllImport("gdi32.dll")]
	public static extern GdiColor SetTextColor(IntPtr hdc, GdiColor color);

	[DllImport("gdi32.dll")]
	public static extern BackgroundMode SetBkMode(IntPtr hdc, BackgroundMode mode);

	[DllImport("gdi32.dll", CharSet = CharSet.Unicode, EntryPoint = "ExtTextOutW")]
	public static extern bool ExtTextOut(IntPtr hdc, int x, int y, TextDrawFlags options, ref NativeRect rect, IntPtr text, uint count, IntPtr dx);
}
