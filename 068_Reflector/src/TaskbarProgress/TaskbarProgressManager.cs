/*
 * Drives a window's taskbar button through an ITaskbarHost. A nested busy count switches its
 * progress bar between none, indeterminate and a determinate value. Public calls made from other
 * threads are re-posted to the host control's thread with BeginInvoke. The message filter waits
 * for the registered taskbar-button-created message; after that, a one-shot Application.Idle pass
 * adds new thumbnail buttons and updates changed ones in batches. Clicks come back as message 273,
 * routed by the button's position in the list. Dispose detaches events, disposes buttons and
 * images, then releases the host through TaskbarHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Resources;

namespace TaskbarProgress
{
	internal sealed class TaskbarProgressManager : IProgressIndicator, IProgressReporter, IDisposable, IMessageFilter
	{
		private Control hostControl;

		private bool disposed;

		private readonly ITaskbarHost taskbar;

		private bool buttonCreated;

		/// <summary>
		/// Nesting depth of BeginBusy calls; the bar is cleared only when EndBusy brings it back to
		/// zero.
		/// </summary>
		private int busyCount;

		private int suspendCount;

		/// <summary>
		/// A negative value (-1) means no determinate value is shown, so the bar is indeterminate.
		/// </summary>
		private double lastProgress;

		private readonly List<IWin32Window> windows;

		private Control clipControl;

		/// <summary>
		/// Sub-area of clipControl's client area used for the thumbnail; a zero width means the
		/// whole client area.
		/// </summary>
		private Rectangle clipRectangle;

		private bool idleHandlerAttached;

		private readonly ImageList imageList;

		private readonly List<ThumbButton> buttons;

		/// <summary>
		/// Cached id of the registered message; 0 means not yet registered.
		/// </summary>
		private static uint buttonCreatedMessage;

		/// <summary>
		/// Process-wide, so the message filter is changed only once however many managers are
		/// created.
		/// </summary>
		private static bool messageFilterChanged;

		public TaskbarProgressManager(Control control, ITaskbarHost host)
		{
			this.lastProgress = -1.0;
			this.windows = new List<IWin32Window>();
			this.imageList = new ImageList();
			this.buttons = new List<ThumbButton>();
			if (control == null) throw new ArgumentNullException(StringTable2.TextAt24192Len12());
			if (host == null) throw new ArgumentNullException(StringTable2.TextAt24068Len22());
			// The static flag makes every construction after the first skip this.
			TaskbarProgressManager.AllowMessages();
			this.hostControl = control;
			this.taskbar = host;
			this.imageList.ImageSize = new Size(16, 16);
		}

		public void Dispose()
		{
			// A second Dispose returns at once; the finally block marks disposal even if a cleanup
			// step throws.
			if (this.disposed)
			{
				return;
			}
			try
			{
				// The field is cleared first but the control is kept in a local so it can still be
				// passed to TaskbarHelper.Release at the end.
				Control control = this.hostControl;
				this.hostControl = null;
				this.windows.Clear();
				if (this.clipControl != null)
				{
					this.clipControl.Move -= this.OnClipControlMoved;
					this.clipControl.Resize -= this.OnClipControlMoved;
					this.clipControl = null;
				}
				List<ThumbButton>.Enumerator enumerator = this.buttons.GetEnumerator();
				while (enumerator.MoveNext())
				{
					ThumbButton current = enumerator.Current;
					current.Dispose();
				}
				this.buttons.Clear();
				this.imageList.Dispose();
				TaskbarHelper.Release(control);
			}
			finally
			{
				this.disposed = true;
				GC.SuppressFinalize(this);
			}
		}

		private static uint TaskbarButtonCreatedMessage
		{
			get
			{
				if (TaskbarProgressManager.buttonCreatedMessage == 0U)
				{
					TaskbarProgressManager.buttonCreatedMessage = NativeMethods2.RegisterWindowMessage(StringTable2.TextAt23768Len40());
				}
				return TaskbarProgressManager.buttonCreatedMessage;
			}
		}

		private static void AllowMessages()
		{
			if (!TaskbarProgressManager.messageFilterChanged)
			{
				NativeMethods2.ChangeWindowMessageFilter(TaskbarProgressManager.TaskbarButtonCreatedMessage, 1U);
				NativeMethods2.ChangeWindowMessageFilter(806U, 1U);
				NativeMethods2.ChangeWindowMessageFilter(803U, 1U);
				NativeMethods2.ChangeWindowMessageFilter(273U, 1U);
				TaskbarProgressManager.messageFilterChanged = true;
			}
		}

		public void BeginBusy()
		{
			// Calls from other threads are posted and return at once, so the state change happens
			// later on the UI thread.
			if (this.hostControl.InvokeRequired)
			{
				this.hostControl.BeginInvoke(new MethodInvoker(this.BeginBusy));
				return;
			}
			// While busy and suspended, BeginBusy only lifts one level of suspension and does not
			// deepen the busy count; at zero the bar returns to Normal if a value was shown, else
			// Indeterminate.
			if (this.suspendCount > 0 && this.busyCount > 0)
			{
				this.suspendCount--;
				if (this.suspendCount == 0)
				{
					this.taskbar.SetProgressState(this.hostControl.Handle, (this.lastProgress >= 0.0) ? ProgressState.Normal : ProgressState.Indeterminate);
				}
				return;
			}
			// Only the outermost BeginBusy resets state and shows an indeterminate bar; nested
			// calls just count.
			if (this.busyCount == 0)
			{
				this.suspendCount = 0;
				this.lastProgress = -1.0;
				this.taskbar.SetProgressState(this.hostControl.Handle, ProgressState.Indeterminate);
			}
			this.busyCount++;
		}

		public void EndBusy()
		{
			if (this.hostControl.InvokeRequired)
			{
				this.hostControl.BeginInvoke(new MethodInvoker(this.EndBusy));
				return;
			}
			// EndBusy at a count of zero is ignored, so the count never goes negative.
			if (this.busyCount > 0)
			{
				this.busyCount--;
				if (this.busyCount == 0)
				{
					this.taskbar.SetProgressState(this.hostControl.Handle, ProgressState.NoProgress);
				}
			}
		}

		public void SetProgress(double progress)
		{
			if (this.hostControl.InvokeRequired)
			{
				this.hostControl.BeginInvoke(new MethodInvoker(() => this.SetProgress(progress)));
				return;
			}
			if (this.busyCount > 0)
			{
				if (progress > 0.0)
				{
					if (this.lastProgress < 0.0)
					{
						this.taskbar.SetProgressState(this.hostControl.Handle, ProgressState.Normal);
					}
					// Scaled to 10000 steps: 0.25 becomes 2500 of 10000. Values above 1 are not
					// clamped here.
					this.taskbar.SetProgressValue(this.hostControl.Handle, (ulong)(progress * 10000.0), 10000UL);
				}
				else if (this.lastProgress >= 0.0)
				{
					this.taskbar.SetProgressState(this.hostControl.Handle, ProgressState.Indeterminate);
				}
				this.lastProgress = progress;
			}
		}

		/// <summary>
		/// Sends the clip as a rectangle relative to the host's client area, or IntPtr.Zero when no
		/// clip control is set.
		/// </summary>
		private void UpdateThumbnailClip()
		{
			if (this.clipControl == null)
			{
				this.taskbar.SetThumbnailClip(this.hostControl.Handle, IntPtr.Zero);
				return;
			}
			Rectangle rectangle = this.clipControl.RectangleToScreen(this.clipControl.ClientRectangle);
			Rectangle rectangle2 = this.hostControl.RectangleToScreen(this.hostControl.ClientRectangle);
			rectangle.X -= rectangle2.X;
			rectangle.Y -= rectangle2.Y;
			if (this.clipRectangle.Width != 0)
			{
				int num = this.clipRectangle.Width;
				int num2 = this.clipRectangle.Height;
				// Clamps the sub-area to the clip control: with X 10, width 200 and a 150-wide
				// control, the width becomes 140.
				if (num + this.clipRectangle.X > rectangle.Width)
				{
					num = rectangle.Width - this.clipRectangle.X;
				}
				if (num2 + this.clipRectangle.Y > rectangle.Height)
				{
					num2 = rectangle.Height - this.clipRectangle.Y;
				}
				rectangle.X += this.clipRectangle.X;
				rectangle.Y += this.clipRectangle.Y;
				rectangle.Width = num;
				rectangle.Height = num2;
			}
			NativeRect value = default(NativeRect);
			value.Left = rectangle.Left;
			value.Right = rectangle.Right;
			value.Top = rectangle.Top;
			value.Bottom = rectangle.Bottom;
			// The native rectangle lives in unmanaged memory only for the duration of the call and
			// is freed in finally.
			IntPtr intPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeRect)));
			try
			{
				Marshal.StructureToPtr(value, intPtr, false);
				this.taskbar.SetThumbnailClip(this.hostControl.Handle, intPtr);
			}
			finally
			{
				Marshal.FreeHGlobal(intPtr);
			}
		}

		private void OnClipControlMoved(object sender, EventArgs e)
		{
			this.UpdateThumbnailClip();
		}

		/// <summary>
		/// Subscribes OnIdle at most once until it runs, always on the host control's thread.
		/// </summary>
		internal void AttachIdleHandler()
		{
			if (this.hostControl.InvokeRequired)
			{
				this.hostControl.BeginInvoke(new MethodInvoker(this.AttachIdleHandler));
				return;
			}
			if (!this.idleHandlerAttached)
			{
				Application.Idle += this.OnIdle;
				this.idleHandlerAttached = true;
			}
		}

		/// <summary>
		/// Id is the button's position in the buttons list, which PreFilterMessage uses to find it
		/// on click. The mask gains Tooltip, Icon or Bitmap only when the button has them, and only
		/// the first image index is used.
		/// </summary>
		private static ThumbButtonInfo CreateButtonInfo(ThumbButton button, int id)
		{
			ThumbButtonInfo result = new ThumbButtonInfo
			{
				Mask = ThumbButtonMask.Flags,
				Id = (uint)id,
				Tip = "",
				Bitmap = 0U,
				Icon = IntPtr.Zero
			};
			if (button.GetTooltip() != null)
			{
				result.Mask |= ThumbButtonMask.Tooltip;
				result.Tip = button.GetTooltip();
			}
			result.Flags = ThumbButtonFlags.Enabled;
			if (!button.Enabled)
			{
				result.Flags |= ThumbButtonFlags.Disabled;
			}
			if (button.GetDismissOnClick())
			{
				result.Flags |= ThumbButtonFlags.DismissOnClick;
			}
			if (!button.Visible)
			{
				result.Flags |= ThumbButtonFlags.Hidden;
			}
			if (button.GetNoBackground())
			{
				result.Flags |= ThumbButtonFlags.NoBackground;
			}
			if (button.GetNonInteractive())
			{
				result.Flags |= ThumbButtonFlags.NonInteractive;
			}
			if (button.Icon != null)
			{
				result.Mask |= ThumbButtonMask.Icon;
				result.Icon = button.Icon.Handle;
			}
			if (button.ImageIndexes() != null)
			{
				using (IEnumerator<int> enumerator = button.ImageIndexes().GetEnumerator())
				{
					if (enumerator.MoveNext())
					{
						int i = enumerator.Current;
						result.Mask |= ThumbButtonMask.Bitmap;
						result.Bitmap = (uint)i;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// One-shot: it unsubscribes itself, then does nothing if disposed or before the taskbar
		/// button exists.
		/// </summary>
		private void OnIdle(object sender, EventArgs e)
		{
			if (!this.idleHandlerAttached)
			{
				return;
			}
			this.idleHandlerAttached = false;
			Application.Idle -= this.OnIdle;
			if (this.disposed)
			{
				return;
			}
			if (!this.buttonCreated)
			{
				return;
			}
			this.taskbar.ThumbBarSetImageList(this.hostControl.Handle, this.imageList.Handle);
			// Buttons not yet added are sent in one call, each with its list position as id: with
			// [A added, B new, C new] the array holds B as id 1 and C as id 2.
			int num = 0;
			using (List<ThumbButton>.Enumerator enumerator = this.buttons.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ThumbButton current = enumerator.Current;
					if (!current.IsAdded())
					{
						num++;
					}
				}
			}
			if (num > 0)
			{
				ThumbButtonInfo[] array = new ThumbButtonInfo[num];
				int num2 = 0;
				int num3 = 0;
				using (List<ThumbButton>.Enumerator enumerator = this.buttons.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ThumbButton current2 = enumerator.Current;
						if (!current2.IsAdded())
						{
							array[num2] = TaskbarProgressManager.CreateButtonInfo(current2, num3);
							current2.SetAdded(true);
							// A newly added button goes out with its current state, so its change
							// flag is cleared and it is not also sent as an update.
							current2.SetChanged(false);
							num2++;
						}
						num3++;
					}
				}
				this.taskbar.ThumbBarAddButtons(this.hostControl.Handle, (uint)num, array);
			}
			// Already-added buttons whose state changed are then sent in one update call, using
			// the same position ids.
			int num4 = 0;
			using (List<ThumbButton>.Enumerator enumerator = this.buttons.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ThumbButton current = enumerator.Current;
					if (current.IsChanged())
					{
						num4++;
					}
				}
			}
			if (num4 > 0)
			{
				ThumbButtonInfo[] array2 = new ThumbButtonInfo[num4];
				int num5 = 0;
				int num6 = 0;
				using (List<ThumbButton>.Enumerator enumerator = this.buttons.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ThumbButton current3 = enumerator.Current;
						if (current3.IsChanged())
						{
							array2[num5] = TaskbarProgressManager.CreateButtonInfo(current3, num6);
							current3.SetChanged(false);
							num5++;
						}
						num6++;
					}
				}
				this.taskbar.ThumbBarUpdateButtons(this.hostControl.Handle, (uint)num4, array2);
			}
		}

		public bool PreFilterMessage(ref Message message)
		{
			// Message 1 only schedules the idle pass for later.
			if (message.Msg == 1)
			{
				this.AttachIdleHandler();
			}
			// AttachIdleHandler sets the flag that OnIdle checks, so the direct OnIdle call runs
			// the pass now and unsubscribes the handler.
			if (message.Msg == TaskbarProgressManager.TaskbarButtonCreatedMessage)
			{
				this.buttonCreated = true;
				this.AttachIdleHandler();
				this.OnIdle(this, EventArgs.Empty);
			}
			// The WParam high word must be 6144 and the low word a valid list position;
			// out-of-range ids fall through and are not consumed.
			if (message.Msg == 273 && message.WParam.ToInt32() >> 16 == 6144)
			{
				int num = message.WParam.ToInt32() & 65535;
				if (num >= 0 && num < this.buttons.Count)
				{
					this.buttons[num].OnClick();
					return true;
				}
			}
			return false;
		}
	}
}
