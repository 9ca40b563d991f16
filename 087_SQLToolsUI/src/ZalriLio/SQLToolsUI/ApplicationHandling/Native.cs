namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The user32/gdi32 calls and window messages NativeUtils and UsefulFunctions use.
	/// </summary>
	internal static class Native
	{
		internal enum WM
		{
			WM_KEYDOWN = 0x0100,
			WM_KEYUP = 0x0101
		}

		[DllImport("user32.dll")]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll")]
		internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		[DllImport("gdi32.dll")]
		internal static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);
	}
}
