using System;
using System.Runtime.InteropServices;

/// <summary>
/// The kinds of Windows hook (the WH_ constants of SetWindowsHookEx).
/// </summary>
internal enum HookProvider
{
	MsgFilter = -1, JournalRecord = 0, JournalPlayback = 1, Keyboard = 2, GetMessage = 3, CallWndProc = 4, Cbt = 5,
	SysMsgFilter = 6, Mouse = 7, Debug = 9, Shell = 10, ForegroundIdle = 11, CallWndProcRet = 12, KeyboardLL = 13, MouseLL = 14
}

partial class WindowsHook
{
	protected HookProvider Provider;

	[DllImport("user32.dll", EntryPoint = "SetWindowsHookEx")]
	protected static extern IntPtr SetWindowsHookEx(HookProvider code, HookProc func, IntPtr hInstance, int threadID);
}
