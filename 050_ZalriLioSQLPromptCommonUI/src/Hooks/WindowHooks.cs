using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Core.Interop;

namespace ZalriLio.SQLPrompt.CommonUI.Hooks
{
	/// <summary>
	/// Singleton that routes hook events for the thread that first reads Instance; each window's
	/// handlers live in a WindowEvents keyed by its HWND.
	/// </summary>
	public sealed class WindowHooks
	{
		private static WindowHooks _instance;
		private IntPtr _currentMouseWindow = IntPtr.Zero;
		//we have to ignore every second wheel event or else some windows scroll 2 clicks at a time
		private IntPtr _ignoreEverySecondWheelEventLastWindow = IntPtr.Zero;
		/// <summary>
		/// Captured at construction; the indexer refuses windows whose owning thread differs from
		/// this one.
		/// </summary>
		private readonly uint _threadId;
		private readonly LocalMouseHook _mouseHook;
		private readonly GlobalKeyboardHooks _keyboardHooks;
		private readonly LocalGetMessageHook _messageHook;
		private readonly CbtMessageHook _cbtHook;
		private readonly TwoWayDictionary<Control, IntPtr> _mouseWheelControls = new TwoWayDictionary<Control, IntPtr>();
		private readonly Dictionary<IntPtr, WindowEvents> _events = new Dictionary<IntPtr, WindowEvents>();

		/// <summary>
		/// Global keyboard events.
		/// </summary>
		public event Action<KeyboardHookEventArgs> GlobalPreviewKeyDown;

		/// <summary>
		/// You can't hook some events from outside a window's own process, but some windows are actually part of a different visual tree, and therefore process.
		/// This checks to see if the give hWnd has a child window in its chain that we do have events for.
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		private WindowEvents TryGetEventsInChildren(IntPtr hWnd)
		{
			foreach (IntPtr child in WindowHandleHelper.GetAllChildHandles(hWnd))
			{
				WindowEvents windowEvents = TryGetEvents(child);
				if (windowEvents != null)
				{
					return windowEvents;
				}
			}
			return null;
		}

		private void MouseHookMouseMoved(object sender, MouseHookEventArgs e)
		{
			// When the window under the mouse changes, the old window gets OnMouseLeft before the
			// new one gets OnMouseMoved; a zero old handle has no events, so nothing fires for it.
			if (_currentMouseWindow != e.WindowHandle)
			{
				// The mouse move, so a mouse left is called for the previous _current_mouse_window
				IntPtr oldWindow = _currentMouseWindow;
				_currentMouseWindow = e.WindowHandle;

				TryGetEvents(oldWindow)?
					.OnMouseLeft(new MouseHookEventArgs(oldWindow, Point.Empty, Point.Empty, MouseButtons.None));
			}

			TryGetEvents(e.WindowHandle)?.OnMouseMoved(e);
		}

		private void Dispose()
		{
			_messageHook.Dispose();
			_mouseHook.Dispose();
			_cbtHook.Dispose();
			_keyboardHooks.Dispose();
		}

		private WindowHooks()
		{
			_threadId = Native.GetCurrentThreadId();

			_mouseHook = new LocalMouseHook();
			_mouseHook.MouseMoved += MouseHookMouseMoved;
			_mouseHook.Start();

			_messageHook = new LocalGetMessageHook();
			_messageHook.GotMessage += MessageHookGotMessage;
			_messageHook.Start();

			_cbtHook = new CbtMessageHook();
			_cbtHook.GotMessage += CbtHookGotMessage;
			_cbtHook.Start();

			_keyboardHooks = new GlobalKeyboardHooks();
			// Forwards every global key-down to GlobalPreviewKeyDown, dropping the sender.
			_keyboardHooks.KeyDown += (_, e) => GlobalPreviewKeyDown?.Invoke(e);
			_keyboardHooks.Start();
		}

		/// <summary>
		/// For some reason, the trackpad's scrolling events go to the window under the mouse and aren't passed up to the parent!
		/// So we need to specify a control to manually reroute mouse wheel events to.
		/// </summary>
		/// <param name="control"></param>
		public void RegisterMouseWheelControl(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}
			if (control.InvokeRequired)
			{
				//this could mess things up if we continue
				throw new ArgumentException("Control was created on a different thread to the current one.", nameof(control));
			}

			// Reading Handle makes the control create its handle if it has none yet.
			_mouseWheelControls[control] = control.Handle;
			control.HandleDestroyed += ControlHandleDestroyed;
		}

		private void ControlHandleDestroyed(object sender, EventArgs e)
		{
			//remove from dictionary when the handle is destroyed to free up memory
			Control control = (Control)sender;
			_mouseWheelControls.RemoveKey(control);
			control.HandleDestroyed -= ControlHandleDestroyed;
		}

		private void MessageHookGotMessage(object sender, GetMessageEventsArgs e)
		{
			//Note that the HC_ACTION code is handled in the cs wrapper class and the message only comes here if hWnd,wParam and lParam can be read from a pointer without issue.
			switch (e.Message.message)
			{
				case WindowsMessage.KeyDown:
					TryGetEvents(e.Message.hwnd)?.OnKeyDown(new KeyboardHookEventArgs((IntPtr)e.Message.wParam));
					break;
				case WindowsMessage.KeyUp:
					TryGetEvents(e.Message.hwnd)?.OnKeyUp(new KeyboardHookEventArgs((IntPtr)e.Message.wParam));
					break;
				case WindowsMessage.MouseLeave:
					// Only the window tracked as under the mouse gets a leave, so a stale leave
					// for an older window is ignored.
					if (e.Message.hwnd == _currentMouseWindow)
					{
						//the mouse has left the window! call OnMouseLeft and clear _current_mouse_window
						_currentMouseWindow = IntPtr.Zero;

						TryGetEvents(e.Message.hwnd)?
							.OnMouseLeft(new MouseHookEventArgs(e.Message.hwnd, Point.Empty, Point.Empty, MouseButtons.None));
					}

					break;
				case WindowsMessage.MouseWheel:
					// Wheel messages arrive at the hooked window, which may not be the one under
					// the cursor; rerouting is only considered when the two differ.
					IntPtr windowUnderMouse = Native.WindowFromPoint(Control.MousePosition);
					if (windowUnderMouse != IntPtr.Zero && windowUnderMouse != e.Message.hwnd)
					{
						// After a reroute, the next wheel message from the same source window is
						// swallowed and the marker cleared, so rerouting alternates with
						// swallowing.
						if (_ignoreEverySecondWheelEventLastWindow == e.Message.hwnd)
						{
							_ignoreEverySecondWheelEventLastWindow = IntPtr.Zero;
							// ReSharper disable once RedundantAssignment
							e.Handled = true;
							break;
						}

						//check to see if this is one of our scrolling controls
						for (Control control = Control.FromHandle(windowUnderMouse); control != null; control = control.Parent)
						{
							if (_mouseWheelControls.ContainsKey(control))
							{
								//this is our event!!
								Native.SendMessage(windowUnderMouse, e.Message.message, e.Message.wParam, e.Message.lParam);
								e.Handled = true;
								_ignoreEverySecondWheelEventLastWindow = e.Message.hwnd;
								// Leaves only the parent walk; the switch case ends below.
								break;
							}
						}
					}
					break;
				case WindowsMessage.LButtonDown:
				case WindowsMessage.RButtonDown:
					WindowEvents down = TryGetEvents(e.Message.hwnd);
					if (down != null)
					{
						MouseButtons button = e.Message.message == WindowsMessage.LButtonDown ? MouseButtons.Left : MouseButtons.Right;
						down.OnMouseDown(new MouseHookEventArgs(e.Message.hwnd, Point.Empty, Point.Empty, button));
					}

					break;
				case WindowsMessage.LButtonUp:
				case WindowsMessage.RButtonUp:
					WindowEvents up = TryGetEvents(e.Message.hwnd);
					if (up != null)
					{
						MouseButtons button = e.Message.message == WindowsMessage.LButtonUp ? MouseButtons.Left : MouseButtons.Right;
						up.OnMouseUp(new MouseHookEventArgs(e.Message.hwnd, Point.Empty, Point.Empty, button));
					}

					break;
			}
		}

		private void CbtHookGotMessage(object sender, CbtMessageEventsArgs e)
		{
			// ReSharper disable once ConditionIsAlwaysTrueOrFalse
			if (e.Message == CBTCode.MOVESIZE)
			{
				// Move/size is matched through child windows that have registered events, and the
				// args always carry a zero handle, not the moved window.
				TryGetEventsInChildren(e.HWnd)?.OnWindowMoved(new WindowMovedEventArgs(IntPtr.Zero));
			}
		}

		/// <summary>
		/// See WindowEvents
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		public WindowEvents this[IntPtr hWnd]
		{
			get
			{
				// Creates on first access; entries are never removed from _events in this class.
				if (!_events.TryGetValue(hWnd, out WindowEvents result))
				{
					uint thread = Native.GetWindowThreadProcessId(hWnd, IntPtr.Zero);
					if (thread != _threadId)
					{
						throw new ArgumentException("Window is not on the correct thread", nameof(hWnd));
					}
					result = new WindowEvents();
					_events[hWnd] = result;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the WindowEvents class if one has already been created for this HWND, otherwise returns null
		/// unlike WindowHooks[hWnd] Which creates one if it has none cached
		/// </summary>
		/// <param name="hWnd"></param>
		/// <returns></returns>
		public WindowEvents TryGetEvents(IntPtr hWnd)
		{
			return _events.TryGetValue(hWnd, out var windowEvents) ? windowEvents : null;
		}

		/// <summary>
		/// Not guarded by a lock; the thread that first reads this becomes the hooked thread.
		/// </summary>
		public static WindowHooks Instance => _instance ?? (_instance = new WindowHooks());

		public static void Unhook()
		{
			// No-op if never created; a later Instance read installs fresh hooks.
			if (_instance == null) return;
			_instance.Dispose();
			_instance = null;
		}
	}

	public class WindowMovedEventArgs : EventArgs
	{
		public readonly IntPtr WindowHandle;

		internal WindowMovedEventArgs(IntPtr windowHandle)
		{
			WindowHandle = windowHandle;
		}
	}
}
