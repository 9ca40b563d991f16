using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Core.Interop;
using MSG = System.Windows.Interop.MSG;

namespace ZalriLio.SQLPrompt.CommonUI.Hooks
{
	// Written from the callers (WindowHooks, WpfWindowHooks): the Windows hooks they start. Each
	// wraps SetWindowsHookEx for one hook type, on the current thread or, for the low-level
	// keyboard hook, for the whole desktop. Start installs, Dispose removes.

	public abstract class WindowsHookBase : IDisposable
	{
		private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);

		private readonly int _hookType;
		private readonly bool _global;
		// Held in a field so the delegate is not collected while Windows still calls it.
		private readonly HookProc _proc;
		private IntPtr _handle;

		protected WindowsHookBase(int hookType, bool global)
		{
			_hookType = hookType;
			_global = global;
			_proc = Callback;
		}

		public void Start()
		{
			_handle = _global
				? SetWindowsHookEx(_hookType, _proc, GetModuleHandle(null), 0)
				: SetWindowsHookEx(_hookType, _proc, IntPtr.Zero, Native.GetCurrentThreadId());
		}

		public void Dispose()
		{
			if (_handle != IntPtr.Zero)
			{
				UnhookWindowsHookEx(_handle);
				_handle = IntPtr.Zero;
			}
		}

		private IntPtr Callback(int code, IntPtr wParam, IntPtr lParam)
		{
			// Negative codes must go straight on to the next hook; 0 is HC_ACTION.
			if (code >= 0)
			{
				OnHook(code, wParam, lParam);
			}
			return CallNextHookEx(_handle, code, wParam, lParam);
		}

		protected abstract void OnHook(int code, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll")]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		private static extern IntPtr GetModuleHandle(string lpModuleName);
	}

	/// <summary>
	/// WH_MOUSE on this thread: reports mouse moves with the window under the mouse.
	/// </summary>
	public sealed class LocalMouseHook : WindowsHookBase
	{
		public event EventHandler<MouseHookEventArgs> MouseMoved;

		public LocalMouseHook() : base(7, false)
		{
		}

		protected override void OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			// wParam is the mouse message; lParam a MOUSEHOOKSTRUCT (POINT pt, HWND hwnd, ...).
			int message = wParam.ToInt32();
			if (message != WindowsMessage.MouseMove && message != WindowsMessage.NcMouseMove)
			{
				return;
			}
			var screen = new Point(Marshal.ReadInt32(lParam, 0), Marshal.ReadInt32(lParam, 4));
			IntPtr hwnd = Marshal.ReadIntPtr(lParam, 8);
			var client = screen;
			Native.ScreenToClient(hwnd, ref client);
			MouseMoved?.Invoke(this, new MouseHookEventArgs(hwnd, screen, client, Control.MouseButtons));
		}
	}

	/// <summary>
	/// WH_GETMESSAGE on this thread: each message taken from the queue. A handler that sets Handled
	/// turns the message into WM_NULL, so its window never sees it.
	/// </summary>
	public sealed class LocalGetMessageHook : WindowsHookBase
	{
		public event EventHandler<GetMessageEventsArgs> GotMessage;

		public LocalGetMessageHook() : base(3, false)
		{
		}

		protected override void OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			var args = new GetMessageEventsArgs(Marshal.PtrToStructure<MSG>(lParam));
			GotMessage?.Invoke(this, args);
			if (args.Handled)
			{
				MSG swallowed = args.Message;
				swallowed.message = 0;
				Marshal.StructureToPtr(swallowed, lParam, false);
			}
		}
	}

	/// <summary>
	/// WH_CBT on this thread: the CBT code and the window it is about (wParam).
	/// </summary>
	public sealed class CbtMessageHook : WindowsHookBase
	{
		public event EventHandler<CbtMessageEventsArgs> GotMessage;

		public CbtMessageHook() : base(5, false)
		{
		}

		protected override void OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			GotMessage?.Invoke(this, new CbtMessageEventsArgs((CBTCode)code, wParam));
		}
	}

	/// <summary>
	/// WH_KEYBOARD_LL: every key pressed on the desktop, whichever window has focus.
	/// </summary>
	public sealed class GlobalKeyboardHooks : WindowsHookBase
	{
		public event EventHandler<KeyboardHookEventArgs> KeyDown;

		public GlobalKeyboardHooks() : base(13, true)
		{
		}

		protected override void OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			int message = wParam.ToInt32();
			if (message == WindowsMessage.KeyDown || message == WindowsMessage.SysKeyDown)
			{
				// lParam is a KBDLLHOOKSTRUCT, whose first field is the virtual key code.
				KeyDown?.Invoke(this, new KeyboardHookEventArgs((IntPtr)Marshal.ReadInt32(lParam)));
			}
		}
	}

	public class GetMessageEventsArgs : EventArgs
	{
		public GetMessageEventsArgs(MSG message)
		{
			Message = message;
		}

		public MSG Message { get; }

		public bool Handled { get; set; }
	}

	public class CbtMessageEventsArgs : EventArgs
	{
		public CbtMessageEventsArgs(CBTCode message, IntPtr hWnd)
		{
			Message = message;
			HWnd = hWnd;
		}

		public CBTCode Message { get; }

		public IntPtr HWnd { get; }
	}

	public enum CBTCode
	{
		MOVESIZE = 0
	}

	/// <summary>
	/// The window messages the hooks look at.
	/// </summary>
	public static class WindowsMessage
	{
		public const int KeyDown = 0x0100;
		public const int KeyUp = 0x0101;
		public const int SysKeyDown = 0x0104;
		public const int NcMouseMove = 0x00A0;
		public const int MouseMove = 0x0200;
		public const int LButtonDown = 0x0201;
		public const int LButtonUp = 0x0202;
		public const int RButtonDown = 0x0204;
		public const int RButtonUp = 0x0205;
		public const int MouseWheel = 0x020A;
		public const int MouseLeave = 0x02A3;
	}

	public static class Constants
	{
		public const int WM_MOUSEWHEEL = WindowsMessage.MouseWheel;
	}
}
