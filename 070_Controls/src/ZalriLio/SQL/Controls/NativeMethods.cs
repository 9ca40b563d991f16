using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.SQL.Controls
{
	/// <summary>
	/// The Windows calls of the controls, written from their callers: RecentFileList shortens a
	/// path to a menu's width with the shell's PathCompactPathEx.
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("shlwapi.dll", EntryPoint = "PathCompactPathExW", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool CompactPath(StringBuilder pszOut, string pszSrc, int cchMax, int dwFlags);
	}
}
