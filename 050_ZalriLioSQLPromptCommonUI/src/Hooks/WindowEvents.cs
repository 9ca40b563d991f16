using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Hooks
{
	/// <summary>
	/// The hook events of one window (WindowHooks[hWnd]); written from WindowHooks, which raises them.
	/// </summary>
	public sealed class WindowEvents
	{
		public event EventHandler<MouseHookEventArgs> MouseMoved;
		public event EventHandler<MouseHookEventArgs> MouseLeft;
		public event EventHandler<MouseHookEventArgs> MouseDown;
		public event EventHandler<MouseHookEventArgs> MouseUp;
		public event EventHandler<KeyboardHookEventArgs> KeyDown;
		public event EventHandler<KeyboardHookEventArgs> KeyUp;
		public event EventHandler<WindowMovedEventArgs> WindowMoved;

		internal void OnMouseMoved(MouseHookEventArgs e) => MouseMoved?.Invoke(this, e);
		internal void OnMouseLeft(MouseHookEventArgs e) => MouseLeft?.Invoke(this, e);
		internal void OnMouseDown(MouseHookEventArgs e) => MouseDown?.Invoke(this, e);
		internal void OnMouseUp(MouseHookEventArgs e) => MouseUp?.Invoke(this, e);
		internal void OnKeyDown(KeyboardHookEventArgs e) => KeyDown?.Invoke(this, e);
		internal void OnKeyUp(KeyboardHookEventArgs e) => KeyUp?.Invoke(this, e);
		internal void OnWindowMoved(WindowMovedEventArgs e) => WindowMoved?.Invoke(this, e);
	}

	public class MouseHookEventArgs : EventArgs
	{
		public MouseHookEventArgs(IntPtr windowHandle, Point location, Point clientLocation, MouseButtons button)
		{
			WindowHandle = windowHandle;
			Location = location;
			ClientLocation = clientLocation;
			Button = button;
		}

		public IntPtr WindowHandle { get; }

		/// <summary>Screen coordinates.</summary>
		public Point Location { get; }

		public Point ClientLocation { get; }

		public MouseButtons Button { get; }
	}
}
