namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The user32/gdi32 calls and window messages NativeUtils and UsefulFunctions use, and the
	/// netapi32 share listing BackupBeforeSyncController uses.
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

		[DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
		internal static extern int NetShareEnum(System.Text.StringBuilder serverName, int level, ref IntPtr bufPtr, uint prefmaxlen, ref int entriesRead, ref int totalEntries, ref int resumeHandle);

		[DllImport("netapi32.dll")]
		internal static extern int NetApiBufferFree(IntPtr buffer);
	}
}
