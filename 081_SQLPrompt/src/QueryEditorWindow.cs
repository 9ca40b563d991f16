/*
 * Base class for editor windows of another program. It keeps the editor's window handle and reads
 * the editor text, either by window messages or, on a worker thread, through the accessibility
 * interface. It also brings the editor's ancestor window to the front and copies status bar pane
 * texts out of the owning process's memory. Derived classes supply Recognize and
 * CursorCoordinates, and may override the server, database and user properties, which return ""
 * here. The native calls go through the imports declared at the end.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal abstract class QueryEditorWindow : IEditorWindow
	{
		// Data
		protected IntPtr WindowHandle = IntPtr.Zero;
		protected Logger Log;

		// Constructed
		public QueryEditorWindow(IntPtr editorHwnd)
		{
			this.Log = Logger.GetInstance();
			this.WindowHandle = editorHwnd;
		}

		// Public members
		public virtual string Lines
		{
			get
			{
                // Carriage returns are removed, so lines are separated by "\n" alone.
                return GetWindowText(this.WindowHandle).Replace("\r", ""); 
			}
		}

		public abstract System.Drawing.Point CursorCoordinates
		{
			get;
		}

		public virtual void SetForegroundWindow()
		{
            // The ancestor that GetAncestor gives for flag 2 is activated only when it is not
            // already the foreground window.
            IntPtr hwndThatNeedsToDisplay = GetAncestor(this.WindowHandle, 2);
            IntPtr foregroundHwnd = GetForegroundWindow();
            if (foregroundHwnd != hwndThatNeedsToDisplay)
            {
                SetForegroundWindow2(hwndThatNeedsToDisplay);
            }
		}

		public virtual bool IsThatYou(IntPtr otherHwnd)
		{
			return this.WindowHandle == otherHwnd;
		}

		public virtual string Key
		{
			get
			{
                return "";
			}
		}

		public virtual string ServerName
		{
			get
			{
				return "";
			}
		}

		public virtual string DatabaseName
		{
			get
			{
				return "";
			}
		}

		public virtual string UserName
		{
			get
			{
				return "";
			}
		}

		public virtual void Refresh()
		{
		}

		// Static
		internal static string GetWindowText(IntPtr windowHwnd)
		{
			// The reply to the first message sizes the buffer, with one extra character, and the
			// second message fills it. Length is then set back to that reply.
			int num1 = SendMessage(windowHwnd, 14, 0, IntPtr.Zero);
			StringBuilder builder1 = new StringBuilder(num1 + 1);
			SendMessageA(windowHwnd, 13, (int)builder1.Capacity, builder1);
			builder1.Length = num1;
			return builder1.ToString();
		}

		abstract internal bool Recognize(string windowClassName, string rootWindowCaption);

		// Protected Members
		protected string ReadAccessibleText()
		{
			// ReadText runs on a new thread and Join waits for it, so this call blocks until the
			// read ends. On any failure the text is "".
			AccessibleTextReader obj1 = new AccessibleTextReader(this.WindowHandle, this.Log);
			ThreadStart start1 = new ThreadStart(obj1.ReadText);
			Thread thread1 = new Thread(start1);
			thread1.Start();
			thread1.Join();
			return obj1.Text;
		}

		protected IntPtr GetNthParent(IntPtr hwnd, int genaration)
		{
			// Stops early and returns IntPtr.Zero when a window has no parent. Zero or fewer
			// generations return hwnd unchanged.
			for (int i = 0; i < genaration; i++)
			{
				hwnd = GetParent(hwnd);
				if (hwnd == IntPtr.Zero)
				{
					return hwnd;
				}
			}
			return hwnd;
		}

		protected string ExpandTabs(string text, int spacesInTab)
		{
			// The last character of text is dropped before expansion. Each tab then becomes spaces
			// up to the next multiple of spacesInTab, counted from the start of its line.
			StringBuilder builder1 = new StringBuilder(text);
			builder1.Length = builder1.Length - 1;
			int num1 = builder1.ToString().IndexOf('\t');
			while (num1 != -1)
			{
				this.Log.LogInfo("TabIndex is {0}, text is ''", (int)num1, builder1.ToString());
				int num2 = builder1.ToString().LastIndexOfAny("\r\n".ToCharArray(), num1);
				if (num2 == -1)
				{
					num2 = 0;
				}
				else
				{
					num2++;
				}
				this.Log.LogInfo("lastLineEnd is " + num2);
				// With spacesInTab 4, a tab at line column 5 rounds down to 4. Since 4 <= 5 it
				// becomes stop 8, so 3 spaces are inserted. A tab at column 4 gets 4 spaces,
				// because a stop at its own column is pushed one tab further.
				int num3 = (((int)num1 - num2) / spacesInTab) * spacesInTab;
				num3 += num2;
				this.Log.LogInfo("nextTabStop calculated as " + num3);
				if (num3 <= num1)
				{
					num3 += spacesInTab;
					this.Log.LogInfo("Adding " + spacesInTab + " to nextTabStop");
				}
				int num4 = num3 - num1;
				this.Log.LogInfo("Replacing tab at {0} with {1} spaces", (int)num1, (int)num4);
				builder1.Remove(num1, 1);
				builder1.Insert(num1, "".PadLeft((int)num4, ' '));
				// The search resumes where the tab was. That index now holds a space, and the
				// inserted spaces contain no tabs.
				num1 = builder1.ToString().IndexOf('\t', num1);
				this.Log.LogInfo("new text is '{0}'", builder1.ToString());
			}
			return builder1.ToString();
		}

		// Static
		internal static string GetWindowClassName(IntPtr hwnd)
		{
			// A class name longer than the 256-character buffer allows is cut short.
			StringBuilder builder1 = new StringBuilder(256);
			GetClassName(hwnd, builder1, builder1.Capacity);
			return builder1.ToString();
		}

		internal protected static string GetParentText(IntPtr hwnd)
		{
			// Returns "" when there is no ancestor for flag 2, otherwise that window's text read
			// by GetWindowText.
			IntPtr ptr1 = GetAncestor(hwnd, 2);
			if (ptr1 == IntPtr.Zero)
			{
				return "";
			}
			return GetWindowText(ptr1);
		}

		protected string[] GetStatusBarParts(IntPtr parentWindow)
		{
			// The reply to this first message sets how many pane texts are read, and zero returns
			// null. Each later step that fails logs and returns null.
			int nCount = SendMessage(parentWindow, 0x406, 0, IntPtr.Zero);
			if (nCount == 0)
			{
                this.Log.LogInfo("0027 is zero");
				return null;
			}
			int num1;
			GetWindowThreadProcessId(parentWindow, out num1);
			if (num1 == 0)
			{
                this.Log.LogInfo("0028 is zero");
				return null;
			}
			IntPtr ptr1 = IntPtr.Zero;
			IntPtr ptr2 = IntPtr.Zero;
			IntPtr ptr3 = IntPtr.Zero;
			try
			{
				ptr1 = OpenProcess(((0xf0000 | 0x100000) | 0xfff), false, num1);
				if (ptr1 == IntPtr.Zero)
				{
                    this.Log.LogInfo("0029 is zero");
					return null;
				}
				// A 1024-byte buffer inside the other process receives each pane's text. It is
				// then copied into a local buffer of the same size, read as ANSI and trimmed.
				ptr2 = VirtualAllocEx(ptr1, IntPtr.Zero, 0x400, 0x1000, 4);
				if (ptr2 == IntPtr.Zero)
				{
                    this.Log.LogInfo("0030 is zero");
					return null;
				}
				ptr3 = Marshal.AllocHGlobal(0x400);
				if (ptr3 == IntPtr.Zero)
				{
					this.Log.LogInfo("0031 is zero");
					return null;
				}
				string[] textArray1 = new string[nCount];

				for (int num2 = 0; (int)num2 < (int)nCount; num2++)
				{
					SendMessage(parentWindow, 0x402, (int)num2, ptr2);
					bool flag1 = ReadProcessMemory(ptr1, ptr2, ptr3, 0x400, IntPtr.Zero);
					if (!flag1)
					{
						this.Log.LogInfo("0032 is not ok");
						return null;
					}
					textArray1[num2] = (Marshal.PtrToStringAnsi(ptr3)).Trim();
				}
				return textArray1;
			}
			finally
			{
				// Each of the two buffers and the process handle is released only if it was
				// obtained, and the remote memory is freed before the handle it needs is closed.
				if (ptr3 != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(ptr3);
				}
				if (ptr2 != IntPtr.Zero)
				{
					VirtualFreeEx(ptr1, ptr2, 0, 0x8000);
				}
				if (ptr1 != IntPtr.Zero)
				{
					CloseHandle(ptr1);
				}
			}
		}

		// thread class
		private class AccessibleTextReader
		{
			// Data
			private int hwnd;
			/// <summary>
			/// Holds the result that ReadText produces on the worker thread; it is read through
			/// Text after the thread is joined.
			/// </summary>
			private string doc = "";
			private Logger log;

			// Properties
			internal string Text { get { return doc; } }

			// Constructed
			internal AccessibleTextReader(IntPtr hwnd, Logger log)
			{
				this.hwnd = (int)hwnd;
				this.log = log;
			}

			// Implementation
			internal void ReadText()
			{
				// A null accessible object or any exception leaves doc as "". The get_accName(1)
				// result is discarded, but an exception from it also resets doc.
				Guid guid1 = new Guid("618736e0-3c3d-11cf-810c-00aa00389b71");
				Accessibility.IAccessible accessible1 = (Accessibility.IAccessible)AccessibleObjectFromWindow(this.hwnd, 0xfffffffc, ref guid1);
				if (accessible1 == null)
				{
					this.log.LogInfo("Second 0017 is null");
					this.doc = "";
					return;
				}
				try
				{
					this.doc = accessible1.get_accValue(0);
					accessible1.get_accName(1);
                    this.log.LogInfo("Second 0035 didn't give an error");
				}
				catch (System.Exception exception1)
				{
					this.log.LogInfo("Second 0018 error: {0}", exception1);
					this.doc = "";
				}
			}
		}

		// DLL Imports
		[DllImport("user32", EntryPoint = "GetWindowModuleFileName")]
		protected static extern int GetWindowModuleFileName(IntPtr hWnd, StringBuilder lpszFileName, int cchFileNameMax);
		[DllImport("user32", EntryPoint = "GetForegroundWindow")]
		protected static extern IntPtr GetForegroundWindow();
		[DllImport("user32", EntryPoint = "SetForegroundWindow")]
		protected static extern int SetForegroundWindow2(IntPtr hWnd);
		[DllImport("user32", EntryPoint = "FindWindowEx")]
		protected static extern IntPtr FindWindowEx(IntPtr parentHWnd, IntPtr previousHWnd, string lpszClass, IntPtr windowTitle);
		[DllImport("user32", EntryPoint = "GetParent")]
		protected static extern IntPtr GetParent(IntPtr hWnd);
		[DllImport("user32", EntryPoint = "SendMessage")]
		protected static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);
		[DllImport("user32", EntryPoint = "SendMessage")]
		protected static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
		[DllImport("kernel32", EntryPoint = "OpenProcess")]
		protected static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);
		[DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
		protected static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);
		[DllImport("user32", EntryPoint = "GetAncestor")]
		protected static extern IntPtr GetAncestor(IntPtr hWnd, int gaFlags);
		[DllImport("user32", EntryPoint = "GetClassName")]
		protected static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
		[DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi)]
		protected static extern int SendMessageA(IntPtr hWnd, int Msg, int wParam, [Out()] StringBuilder lParam);
		[DllImport("kernel32", EntryPoint = "VirtualAllocEx")]
		protected static extern IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, int dwSize, uint flAllocationType, uint flProtect);
		[DllImport("kernel32", EntryPoint = "VirtualFreeEx")]
		protected static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, int dwSize, uint dwFreeType);
		[DllImport("kernel32", EntryPoint = "ReadProcessMemory")]
		protected static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer, int nSize, IntPtr lpNumberOfBytesRead);
		[DllImport("kernel32", EntryPoint = "CloseHandle")]
		protected static extern bool CloseHandle(IntPtr hProcess);
		/// <summary>
		/// With PreserveSig false, a failing HRESULT is thrown as an exception instead of being
		/// returned, and the interface comes back as an object that the caller casts.
		/// </summary>
		[DllImport("oleacc.dll", PreserveSig = false)]
		[return: MarshalAs(UnmanagedType.Interface)]
		protected static extern object AccessibleObjectFromWindow(int hWnd, UInt32 id, ref Guid iid);
		[DllImport("user32", EntryPoint = "GetWindow")]
		protected static extern IntPtr GetWindow(IntPtr hWnd, int wFlag);

	}
