/*
 * Main form of the application. It hosts a content control docked on the left, a hidden column of
 * stacked pane windows beside a splitter, a status bar and a command bar manager, and it
 * implements IWindowManager. Pane windows are registered through the nested WindowCollection.
 * Setting a registered Window's Visible property calls back into ShowWindow or HideWindow, which
 * insert or remove a PaneWindow and the Splitter between neighbours, then show or hide the whole
 * pane host and widen or narrow the form. The paneState field tells OnSizeChanged how to size the
 * content, and size or location changes write window geometry back into the IConfiguration
 * assigned through Configuration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Reflector.Application.UserInterface
{
	internal class ApplicationWindow : System.Windows.Forms.Form, IWindowManager
	{
		/// <summary>
		/// Raised from OnDataReceived when a message carrying a text buffer arrives. A handler sets
		/// Handled to make WndProc reply 1 to the sender.
		/// </summary>
		public event DataReceivedEventHandler DataReceived;

		public ApplicationWindow()
		{
            // Loads the icon from the manifest resource main.ico. The Segoe UI font is tried at
            // the default size, and an ArgumentException leaves the inherited font in place.
            Icon = new Icon(this.GetType().Assembly.GetManifestResourceStream("main.ico"));
            try { Font = new Font("Segoe UI", System.Windows.Forms.Control.DefaultFont.SizeInPoints); }
            catch (System.ArgumentException)
            { } 

			windows = new WindowCollection(this);
				
			// The splitter between content and pane host starts hidden. ShowPaneWindowHost and
			// HidePaneWindowHost toggle it together with the host.
			horizontalSplitter = new Splitter();
			horizontalSplitter.Dock = DockStyle.Left;
			horizontalSplitter.BorderStyle = BorderStyle.None;
            horizontalSplitter.Visible = false;
		
			// Container for the stacked PaneWindow and Splitter children. It starts hidden with a
			// width of 610, and paneState is set to Hide to match, so OnSizeChanged gives the
			// content the full client width.
			paneWindowHost = new System.Windows.Forms.Control();
			paneWindowHost.TabStop = false;
			paneWindowHost.Width = 610;
			paneWindowHost.Dock = DockStyle.Fill;
			paneWindowHost.Visible = false;
			paneState = PaneState.Hide;

			statusBar = new StatusBar();

			MinimumSize = new System.Drawing.Size(240, 300);
			Size = new System.Drawing.Size(480, 600);
		}

		public void ShowMessage(string message)
		{
			MessageBox.Show(this, message, StringTable.GetString("Message.MessageBox.Caption"));
		}
	
		public IWindowCollection Windows
		{
			get { return this.windows; }
		}
	
		public IStatusBar StatusBar
		{
			get { return this.statusBar; }
		}

		public System.Windows.Forms.Control Content
		{
			get { return this.content; }
			// Docks the new content on the left, recomputes its width through OnSizeChanged and
			// rebuilds the child control list. A null value throws on the Dock assignment.
			set
			{
				this.content = value;
				this.content.Dock = DockStyle.Left;

				OnSizeChanged(EventArgs.Empty);
				UpdateControls();
			}
		}

		public System.Windows.Forms.Control CommandBarManager
		{
			get { return this.commandBarManager; }
			set 
			{
				this.commandBarManager = value;
				UpdateControls();
			}
		}

		public IConfiguration Configuration
		{
			get
			{
				return this.configuration;
			}
			set
			{
				// The field is cleared first so that UpdateConfiguration does not write partly
				// restored values back. UpdateConfiguration runs from OnSizeChanged and
				// OnLocationChanged while WindowState, Size and location are applied. The new
				// object is stored only at the end.
				configuration = null;
				if (value.GetProperty("Window.State", "State") == "State.Maximized")
					WindowState = FormWindowState.Maximized;
				else
					WindowState = FormWindowState.Normal;
				// Values are parsed with the invariant culture, and int.Parse throws on a stored
				// value that is not an integer.
				if (value.HasProperty("Size.Width") && value.HasProperty("Size.Height"))
					Size = new Size(int.Parse(value.GetProperty("Size.Width"), CultureInfo.InvariantCulture), int.Parse(value.GetProperty("Size.Height"), CultureInfo.InvariantCulture));
				if (value.HasProperty("Location.X") && value.HasProperty("Location.Y"))
				{
					Point location = new Point(int.Parse(value.GetProperty("Location.X"), CultureInfo.InvariantCulture), int.Parse(value.GetProperty("Location.Y"), CultureInfo.InvariantCulture));
					// The saved location is used only if its top-left corner, or that corner
					// offset by the window size, lies in the working area of the screen nearest
					// that point. For example, a saved (5000, 5000) on a single 1920x1080 screen
					// fails both tests, so Windows picks the position and the state is reset to
					// Normal.
					Rectangle bounds = Screen.GetWorkingArea(location);
					if (!bounds.Contains(location) && !bounds.Contains(location + this.Size))
					{
						StartPosition = FormStartPosition.WindowsDefaultLocation;
						WindowState = FormWindowState.Normal;
					}
					else
					{
						StartPosition = FormStartPosition.Manual;
						DesktopLocation = location;
					}
				}
				if (value.HasProperty("PaneWidth"))
				{
					// The restored pane width is clamped to at least 300 pixels, so a stored 120
					// becomes 300.
					paneWindowHost.Width = int.Parse(value.GetProperty("PaneWidth"), CultureInfo.InvariantCulture);
					if (paneWindowHost.Width < 300)
						paneWindowHost.Width = 300;
				}
				this.configuration = value;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The form's own shortcut handling runs first. Only keys it leaves unhandled are
			// passed to the command bar manager's PreProcessMessage.
			if (base.ProcessCmdKey(ref msg, keyData))
				return true;
			if (commandBarManager != null)
				if (commandBarManager.PreProcessMessage(ref msg))
					return true;
			return false;
		}

		protected override bool ProcessDialogKey(Keys key)
		{
			// Escape hides the pane that has focus, or the single child if only one exists, and is
			// always consumed here.
			if (key == Keys.Escape)
			{
				HideActiveWindow();
				return true;
			}
			return base.ProcessDialogKey(key);
		}

		protected override void WndProc(ref Message message)
		{
			switch (message.Msg)
			{
				// The low word of wParam carries the message code checked below, and the high word
				// selects the button. Buttons 1 and 2 each map to the command bar button whose
				// KeyBinding equals the given Keys combination.
				case 0x210:
					int wParam = (int)message.WParam;
					// 0x20B = WM_XBUTTONDOWN
					if ((wParam & 0xFFFF) == 0x20B)
					{
						switch (wParam >> 0x10)
						{
							case 1:
								PerformClick(Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt);
								break;
							case 2:
								PerformClick(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt);
								break;
						}
					}
					break;
				// lParam points to a CopyDataStruct whose Size is a byte count. It is halved to
				// get a count of two-byte chars, so a Size of 10 copies 5 chars and an odd
				// trailing byte is dropped. base.WndProc is skipped.
				case 0x4A:
					CopyDataStruct copyData = (CopyDataStruct)message.GetLParam(typeof(CopyDataStruct));
					char[] chars = new char[copyData.Size / 2];
					Marshal.Copy(copyData.Buffer, chars, 0, chars.Length);
					string data = new string(chars);
					DataReceivedEventArgs e = new DataReceivedEventArgs(data);
					OnDataReceived(e);
					message.Result = (IntPtr)(e.Handled ? 1 : 0);
					return;
				// When wParam is zero, OnVisibleChanged is raised directly and base.WndProc is
				// skipped. Any other value falls through to default processing.
				case 0x18:
					IntPtr lparam = message.WParam;
					if (lparam.ToInt32() == 0)
					{
						OnVisibleChanged(EventArgs.Empty);
						return;
					}
					break;
			}
			base.WndProc(ref message);
		}

        /// <summary>
        /// Walks every item of every command bar and clicks the first ICommandBarButton whose
        /// KeyBinding equals keyBinding. Nothing happens if the manager is not an
        /// ICommandBarManager or no button matches.
        /// </summary>
        private void PerformClick(Keys keyBinding)
		{
            ICommandBarManager manager = commandBarManager as ICommandBarManager;
			if (manager != null)
			{
				foreach (ICommandBar commandBar in manager.CommandBars)
				{
					foreach (ICommandBarItem item in commandBar.Items)
					{
						ICommandBarButton button = item as ICommandBarButton;
						if (button != null && button.KeyBinding == keyBinding)
						{
							button.PerformClick();
							return;
						}
					}
				}
			}
		}

        /// <summary>
        /// Focuses the PaneWindow that shows the named window, and ignores hidden windows. An
        /// unknown identifier makes the indexer return null, and the Visible access then throws.
        /// </summary>
        private void FocusWindow(string identifier)
		{
			IWindow window = this.Windows[identifier];
			if (!window.Visible)
				return;
			foreach (Control paneWindow in paneWindowHost.Controls)
			{
				PaneWindow pane = paneWindow as PaneWindow;
				if (pane != null)
					if (pane.Window == window)
						pane.Focus();
			}
		}

        private void ShowWindow(string identifier)
		{
			IWindow window = Windows[identifier];
            try
            {
                this.SuspendLayout();

                // Panes are kept in the order their windows were registered. The new pane goes
                // before the first pane whose window has a higher collection index, or at the end
                // when there is none.
                int index = paneWindowHost.Controls.Count;
                int threshold = windows.IndexOf(window);
                for (int i = 0; i < paneWindowHost.Controls.Count; i++)
                {
                    PaneWindow pane = paneWindowHost.Controls[i] as PaneWindow;
                    if (pane != null && threshold < windows.IndexOf(pane.Window))
                    {
                        index = i;
                        break;
                    }
                }
                // When panes exist, a Splitter is placed at the index first, so the pane set there
                // afterwards sits directly before it. With [A] shown and a later-registered B,
                // index is 1, the splitter lands at the last index, index becomes 2, and the
                // result is [A, splitter, B]. With an earlier-registered B, the result is [B,
                // splitter, A].
                if (paneWindowHost.Controls.Count > 0)
                {
                    Splitter splitter = new Splitter();
                    splitter.Dock = DockStyle.Bottom;
                    paneWindowHost.Controls.Add(splitter);
                    paneWindowHost.Controls.SetChildIndex(splitter, index);
                    if (index == paneWindowHost.Controls.Count - 1)
                        ++index;
                }
                PaneWindow paneWindow = new PaneWindow();
                paneWindow.Dock = DockStyle.Fill;
                paneWindow.Visible = true;
                paneWindow.Closing += new CancelEventHandler(this.PaneWindow_Closing);
                paneWindowHost.Controls.Add(paneWindow);
                paneWindowHost.Controls.SetChildIndex(paneWindow, index);
                paneWindow.Window = window;
                // Redistributes docking and heights. The finally block shows the host and resumes
                // layout even if inserting fails.
                UpdatePaneWindowHost();
            }
            finally
            {
                ShowPaneWindowHost();
                this.ResumeLayout();
            }
		}

        private void HideWindow(string identifier)
		{
            // Moves focus to the main content and pumps pending messages before the pane is
            // removed. Content must already be set, or this throws.
            Content.Focus();
            System.Windows.Forms.Application.DoEvents();

			IWindow window = this.Windows[identifier];
			// Window.Visible stores its field before calling here, so a window that still reports
			// visible is not being hidden and nothing is removed.
			if (window.Visible)
				return;
			try
			{
                this.SuspendLayout();

                for (int i = 0; i < paneWindowHost.Controls.Count; i++)
                {
                    PaneWindow pane = paneWindowHost.Controls[i] as PaneWindow;
                    if (pane != null && window == pane.Window)
                    {
                        paneWindowHost.Controls.RemoveAt(i);
                        pane.Visible = false;
                        pane.Window = null;
                        // After the pane is removed, the splitter that followed it goes too. If
                        // the pane was last, the splitter before it, which is now last, is removed
                        // instead. For [A, splitter, B], hiding B leaves [A] and hiding A leaves
                        // [B].
                        if (i < paneWindowHost.Controls.Count)
                        {
                            Splitter splitter = (Splitter)paneWindowHost.Controls[i];
                            paneWindowHost.Controls.RemoveAt(i);
                        }
                        else if (i != 0 && i == paneWindowHost.Controls.Count)
                        {
                            Splitter splitter = (Splitter)paneWindowHost.Controls[paneWindowHost.Controls.Count - 1];
                            paneWindowHost.Controls.RemoveAt(paneWindowHost.Controls.Count - 1);
                        }
                        UpdatePaneWindowHost();
                    }
                }
            }
            finally
            {
                // The host is hidden only once no child controls remain.
                if (paneWindowHost.Controls.Count == 0)
                    HidePaneWindowHost();
                this.ResumeLayout();
            }
		}

        /// <summary>
        /// Hides the window of the pane holding focus, and Window.Visible routes this into
        /// HideWindow. With no focused pane and exactly one child control, that child's window is
        /// hidden.
        /// </summary>
        private void HideActiveWindow()
		{
			for (int i = 0; i < paneWindowHost.Controls.Count; i++)
			{
				PaneWindow pane = paneWindowHost.Controls[i] as PaneWindow;
				if (pane != null && pane.ContainsFocus)
				{
					pane.Window.Visible = false;
					return;
				}
			}
			//only get visible pane window if there is only one
			if (paneWindowHost.Controls.Count == 1)
			{
				PaneWindow tempWindow = paneWindowHost.Controls[0] as PaneWindow;;
				tempWindow.Window.Visible = false;
			}
		}
	
        /// <summary>
        /// Closing a pane becomes hiding its window through Window.Visible, which removes the pane
        /// in HideWindow.
        /// </summary>
        private void PaneWindow_Closing(object sender, CancelEventArgs e)
		{
			PaneWindow pane = (PaneWindow)sender;
			pane.Window.Visible = false;
		}

        private void ShowPaneWindowHost()
		{
			try
			{
				if (!paneWindowHost.Visible)
				{
					// paneState stays Changing while the form width changes, so OnSizeChanged
					// leaves the content width alone. Once the host is visible, Show is set and
					// OnSizeChanged gives the content the remaining width. A Win32Exception here
					// is swallowed.
					this.paneState = PaneState.Changing;
					// Only adjust our width when we're not maximized
                    if (WindowState == FormWindowState.Normal)
					{
						if (paneWindowHost.Width < 300)
							paneWindowHost.Width = 300;
						// In the Normal state the form widens by the pane width plus the splitter
						// width, so the content keeps its size. For example, a 480-wide form with
						// a 610 pane and a 3-pixel splitter becomes 1093. A maximized form keeps
						// its width, and the content shrinks instead.
						this.Width += paneWindowHost.Width + this.horizontalSplitter.Width;
					}
					paneWindowHost.Visible = true;
					horizontalSplitter.Visible = true;

					this.paneState = PaneState.Show;
					OnSizeChanged(EventArgs.Empty);
				}
			}
			catch(System.ComponentModel.Win32Exception){}
		}

        /// <summary>
        /// Reverses ShowPaneWindowHost: it hides the host and splitter, narrows a Normal form by
        /// the same amount, then sizes the content to the full client width.
        /// </summary>
        private void HidePaneWindowHost()
		{
			if (paneWindowHost.Visible)
			{
				this.paneState = PaneState.Changing;

				paneWindowHost.Visible = false;
				horizontalSplitter.Visible = false;

				// Only adjust our width when we're not maximized
                if (WindowState == FormWindowState.Normal)
					this.Width -= paneWindowHost.Width + this.horizontalSplitter.Width;

				this.paneState = PaneState.Hide;
				OnSizeChanged(EventArgs.Empty);
			}
		}

        /// <summary>
        /// Docks the first child with Fill and other non-splitter children with Bottom, and numbers
        /// the panes' TabIndex from 1. The host height, minus every non-pane child's height, is
        /// split evenly among the panes. A 600 host with two panes and a 4-pixel splitter gives
        /// each pane (600 - 4) / 2 = 298, and integer division drops any remainder.
        /// </summary>
        private void UpdatePaneWindowHost()
		{
			int height = paneWindowHost.Height;
			int count = 0;
			for (int i = 0; i < paneWindowHost.Controls.Count; i++)
			{
				Control control = paneWindowHost.Controls[i];
				if (!(control is Splitter))
					control.Dock = (i == 0) ? DockStyle.Fill : DockStyle.Bottom;
				PaneWindow pane = control as PaneWindow;
				if (pane != null)
				{
					count++;
					control.TabIndex = count;
				}
				else
					height = height - control.Height;
			}
			if (count != 0)
			{
				int heightl = height / count;
				for (int i = 0; i < paneWindowHost.Controls.Count; i++)
				{
					PaneWindow pane = paneWindowHost.Controls[i] as PaneWindow;
					if (pane != null)
						pane.Height = heightl;
				}
			}
		}

        private void UpdateControls()
		{
			// Rebuilds the children from scratch in a fixed order, which WinForms uses for docking
			// precedence. It runs whenever Content or CommandBarManager is replaced.
			Controls.Clear();
			Controls.Add(horizontalSplitter);
			Controls.Add(this.paneWindowHost);
			Controls.Add(this.content);
			Controls.Add(statusBar);
			Controls.Add(commandBarManager);
		}

		private void UpdateConfiguration()
		{
            if (configuration != null)
            {
                switch (WindowState)
                {
                    case FormWindowState.Normal:
                        // Adjust for pane window host width
                        int width = this.Size.Width;
                        int height = this.Size.Height;
                        if (paneWindowHost.Visible)
                            width -= paneWindowHost.Width + this.horizontalSplitter.Width;

                        configuration.ClearProperty("Window.State");
                        configuration.SetProperty("Location.X", DesktopLocation.X.ToString(CultureInfo.InvariantCulture));
                        configuration.SetProperty("Location.Y", DesktopLocation.Y.ToString(CultureInfo.InvariantCulture));
                        configuration.SetProperty("Size.Width", width.ToString(CultureInfo.InvariantCulture));
                        configuration.SetProperty("Size.Height", height.ToString(CultureInfo.InvariantCulture));
                        configuration.SetProperty("PaneWidth", paneWindowHost.Size.Width.ToString(CultureInfo.InvariantCulture));
                        break;
                    // A maximized window records only its state and pane width, so the last Normal
                    // location and size stay in place for restoring. A minimized window saves
                    // nothing.
                    case FormWindowState.Maximized:
                        configuration.SetProperty("Window.State", "State.Maximized");
                        configuration.SetProperty("PaneWidth", paneWindowHost.Size.Width.ToString(CultureInfo.InvariantCulture));
                        break;
                    default:
                        break;
                }
            }
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			UpdateConfiguration();
			base.OnLocationChanged(e);
		}

		/// <summary>
		/// Content width follows paneState. With the pane shown, a client width of 1077 leaves 1077
		/// - 3 - 610 = 464. With it hidden, the content gets the full client width, and while
		/// Changing the width is left as is. Pane heights are recomputed even when minimized.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (WindowState != FormWindowState.Minimized)
			{
				if (content != null)
					switch (this.paneState)
					{
						case PaneState.Changing:
							break;
						case PaneState.Show:
							content.Width = ClientSize.Width - this.horizontalSplitter.Width - paneWindowHost.Width;
							break;
						case PaneState.Hide:
							content.Width = ClientSize.Width;
							break;
					}
				UpdateConfiguration();
			}
			UpdatePaneWindowHost();
		}

		protected virtual void OnDataReceived(DataReceivedEventArgs e)
		{
			if (DataReceived != null)
				DataReceived(this, e);
		}

		#region IWindowManager Members

		/// <summary>
		/// These IWindowManager members forward explicitly to the Form's own Load, Closed,
		/// Activate, Close and Visible.
		/// </summary>
		event EventHandler IWindowManager.Load
		{
			add { base.Load += value; }
			remove { base.Load -= value; }
		}

		event EventHandler IWindowManager.Closed
		{
			add { base.Closed += value; }
			remove { base.Closed -= value; }
		}

		void IWindowManager.Activate()
		{
			Activate();
		}
	
        void IWindowManager.Close()
		{
			Close();
		}
	
        bool IWindowManager.Visible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		#endregion

		#region Member Variables

		private IConfiguration configuration;
		private WindowCollection windows;
		private System.Windows.Forms.Control commandBarManager;
		private System.Windows.Forms.Control content;
		private Splitter horizontalSplitter;
		private System.Windows.Forms.Control paneWindowHost;
		private StatusBar statusBar;
		private PaneState paneState;

		#endregion

	    /// <summary>
	    /// Mirrors the structure that the lParam of the data message points to. GetLParam maps
	    /// fields in this order, with Size the byte length and Buffer the text address. Dispose
	    /// only zeroes the fields of this struct value.
	    /// </summary>
	    private struct CopyDataStruct : IDisposable
		{
			public CopyDataStruct(IntPtr padding, int size, IntPtr buffer)
			{
				this.Padding = padding;
				this.Size = size;
				this.Buffer = buffer;
			}

			public void Dispose()
			{
				Padding = IntPtr.Zero;
				Size = 0;
				Buffer = IntPtr.Zero;
			}

			public IntPtr Padding;
			public int Size;
			public IntPtr Buffer;
		}

        /// <summary>
        /// Ordered list of registered Window objects. ShowWindow uses this order, through IndexOf,
        /// to decide pane stacking.
        /// </summary>
        private class WindowCollection : IWindowCollection2
		{
			private ApplicationWindow applicationWindow;
			private ArrayList windowTable = new ArrayList();
			
            public WindowCollection(ApplicationWindow applicationWindow)
			{
				this.applicationWindow = applicationWindow;
			}

			public int Count
			{
				get { return this.windowTable.Count; }
			}

			#region IWindowCollection Members

			public IEnumerator GetEnumerator()
			{
				return this.windowTable.GetEnumerator();
			}

			public int IndexOf(IWindow window)
			{
				return this.windowTable.IndexOf(window);
			}

			public IWindow Add(string identifier, Control content, string caption)
			{
				return Add(identifier, content, caption, true);
			}

			public IWindow Add(string identifier, Control content, string caption, bool showCaption)
			{
				return Add(identifier, content, caption, showCaption, null);
			}

			public IWindow Add(string identifier, Control content, string caption, bool showCaption, ICloseable closeable)
			{
				return Add(identifier, content, caption, showCaption, closeable, null);
			}

			/// <summary>
			/// Every Add overload ends here. Identifiers are not checked for duplicates, and each
			/// new window starts hidden.
			/// </summary>
			public IWindow Add(string identifier, Control content, string caption, bool showCaption, ICloseable closeable, IRefreshSupport refreshSupport)
			{
				Window window = new Window(this.applicationWindow, identifier, content, caption, showCaption, closeable, refreshSupport);
				windowTable.Add(window);
				return window;
			}

			public void Remove(string identifier)
			{
				// Walks backwards so RemoveAt does not skip entries. Each window with the
				// identifier is hidden first, which removes its pane, and is then dropped.
				for (int index = this.windowTable.Count - 1; index >= 0; index--)
				{
					Window window = (Window)this.windowTable[index];
					if (identifier == window.Identifier)
					{
						if (window.Visible)
							window.Visible = false;
						windowTable.RemoveAt(index);
					}
				}
			}

			/// <summary>
			/// Returns the first window whose identifier matches, or null when none does.
			/// </summary>
			public IWindow this[string identifier]
			{
				get
				{
					for (int i = 0; i < this.windowTable.Count; i++)
					{
						Window window = (Window)this.windowTable[i];
						if (identifier == window.Identifier)
							return window;
					}
					return null;
				}
			}

			public bool IsSynchronized
			{
				get { return windowTable.IsSynchronized; }
			}

			public object SyncRoot
			{
				get { return windowTable.SyncRoot; }
			}

			public void CopyTo(Array array, int index)
			{
				windowTable.CopyTo(array, index);
			}

			#endregion
		}

        /// <summary>
        /// Registered pane entry. Changing its Visible property is what shows or hides its
        /// PaneWindow in the owning form.
        /// </summary>
        private class Window : IWindow2
		{
			private ApplicationWindow applicationWindow;
			private string identifier;
			private Control content;
			private string caption;
			private bool visible;

			public Window(ApplicationWindow applicationWindow, string identifier, Control content, string caption, bool showCaption, ICloseable closeable, IRefreshSupport refreshSupport)
			{
				this.applicationWindow = applicationWindow;
				this.identifier = identifier;
				this.content = content;
				this.caption = caption;
				this.visible = false;
				this.m_ShowCaption = showCaption;
				this.m_Closeable = closeable;
				this.m_RefreshSupport = refreshSupport;
				// Closed from the supplied ICloseable is relayed as this window's own Closed
				// event.
				if (this.m_Closeable != null)
					this.m_Closeable.Closed +=new EventHandler(m_Closeable_Closed);
			}

			#region IWindow Members

			public string Identifier
			{
				get { return this.identifier; }
			}

			public string Caption
			{
				get { return this.caption; }
				set { this.caption = value; }
			}

			public Control Content
			{
				get { return this.content; }
				set { this.content = value; }
			}

			public bool Visible
			{
				get { return this.visible; }
				set
				{
					// Acts only on a real change. It stores the new value before calling
					// ShowWindow or HideWindow, and HideWindow's early-return check relies on that
					// order.
					if (value != visible)
					{
						this.visible = value;
						if (value)
							this.applicationWindow.ShowWindow(this.identifier);
						else
							this.applicationWindow.HideWindow(this.identifier);
					}
				}
			}
	
			public void Focus()
			{
				applicationWindow.FocusWindow(identifier);
			}

			public bool ShowCaption
			{
				get { return m_ShowCaption; }
			}

			public IRefreshSupport RefreshSupport
			{
				get
				{
					return m_RefreshSupport;
				}
			}
		
			#endregion

			#region ICloseable Members

			public event EventHandler Closed;

	        protected virtual void OnClosed()
			{
				Reflector.Application.Util.EventHelper.FireIndescribablyBoringEvent(this, Closed);
			}

	        private void m_Closeable_Closed(object sender, EventArgs e)
			{
				OnClosed();
			}

			#endregion
		
			#region Member Variables

			private bool m_ShowCaption;
			private ICloseable m_Closeable = null;
			private IRefreshSupport m_RefreshSupport = null;

			#endregion
		}

		/// <summary>
		/// Changing marks the span in which the form width is adjusted for the pane host, and
		/// OnSizeChanged skips content sizing then.
		/// </summary>
		private enum PaneState
		{
			Show,
			Hide,
			Changing
		}
	}
}
