/*
 * Wraps a Win32 hook so managed handlers can observe and consume hook events. Install passes
 * Provider and Callback to SetWindowsHookEx and keeps the returned handle, which ProcessHook and
 * Uninstall use later. By default Callback is ProcessHook, which turns each event into
 * HookEventArgs and runs the handler chain.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

class HookEventArgs : System.EventArgs
{
	public int Code;
	public int WParam;
	public System.IntPtr LParam;
}

partial class WindowsHook
{
	protected System.IntPtr HookHandle = System.IntPtr.Zero;
	protected HookProc Callback;
	private HookEventHandler handlers;

	[DllImport("user32.dll", EntryPoint = "UnhookWindowsHookEx")]
	protected static extern int UnhookWindowsHookEx(System.IntPtr hook);

	[DllImport("user32.dll", EntryPoint = "CallNextHookEx")]
	protected static extern int CallNextHookEx(System.IntPtr hook, int code, int wParam, System.IntPtr lParam);

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddHandler(HookEventHandler handler)
	{
		this.handlers += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveHandler(HookEventHandler handler)
	{
		this.handlers -= handler;
	}

	protected int OnHook(HookEventArgs e)
	{
		if (this.handlers != null)
		{
			// Invoking a multicast delegate runs every handler but returns only the last handler's
			// value.
			return this.handlers(this, e);
		}
		return 0;
	}

	public WindowsHook(HookProvider hook)
	{
		this.Provider = hook;
		// Holding the delegate in a field keeps it reachable while native code holds the callback
		// pointer.
		this.Callback = new HookProc(this.ProcessHook);
	}

	public WindowsHook(HookProvider hook, HookProc func)
	{
		this.Provider = hook;
		this.Callback = func;
	}

	public int ProcessHook(int code, int wParam, System.IntPtr lParam)
	{
		// Negative codes must be passed straight on, unprocessed, under the Win32 hook contract.
		if (code < 0)
		{
			return CallNextHookEx(this.HookHandle, code, wParam, lParam);
		}
		HookEventArgs args = new HookEventArgs();
		args.Code = code;
		args.WParam = wParam;
		args.LParam = lParam;
		int result = this.OnHook(args);
		// A nonzero handler result is returned directly, so the event never reaches later hooks in
		// the chain.
		if (result != 0)
		{
			return result;
		}
		return CallNextHookEx(this.HookHandle, code, wParam, lParam);
	}

	public bool Install()
	{
		// A zero module with the current thread id limits the hook to the calling thread.
		return this.Install(System.IntPtr.Zero, System.AppDomain.GetCurrentThreadId());
	}

	public bool Install(System.IntPtr module, int threadId)
	{
		this.HookHandle = SetWindowsHookEx(this.Provider, this.Callback, module, threadId);
		return this.HookHandle != System.IntPtr.Zero;
	}

	public void Uninstall()
	{
		UnhookWindowsHookEx(this.HookHandle);
	}

	public delegate int HookProc(int code, int wParam, System.IntPtr lParam);

	public delegate int HookEventHandler(object sender, HookEventArgs e);
}
