using System;
using System.Windows.Forms;
using System.Drawing;

/// <summary>
/// Base class for window handlers for SQL Server Management Studio docked editor windows.
/// </summary>
abstract class SqlEditorWindowBase : QueryEditorWindow, IEditorWindow
{
	/// <summary>
	/// Cached status bar parts of the hosting pane; null means not loaded yet or the last load
	/// failed, so the next access retries.
	/// </summary>
	private string[] ss = null;


	public SqlEditorWindowBase(IntPtr hwnd) : base(hwnd)
	{
	}
	public override string Lines
	{
		get
		{
			// Carriage returns are dropped so lines split on "\n" alone and column counts match
			// the editor.
			return ReadAccessibleText().Replace("\r", "");
		}
	}

	protected bool IsTextEditPane(string windowClassName, string rootWindowCaption)
	{
		return windowClassName == "VsTextEditPane";
	}
	
	public override Point CursorCoordinates
	{
		get
		{
			// The status bar is searched as a direct child of the second-level ancestor of the
			// editor window.
			IntPtr hwnd, owner = QueryEditorWindow.GetAncestor(WindowHandle, 2);
			hwnd = QueryEditorWindow.FindWindowEx(owner, IntPtr.Zero, "VsStatusBar", IntPtr.Zero);

			if (hwnd == IntPtr.Zero)
			{
				Log.Write("0004 is zero");
				return new Point(-1, -1);
			}

			string ss = QueryEditorWindow.GetWindowText(hwnd);
			if (ss == null)
			{
				Log.Write("0005 is null");
				return new Point(-1, -1);
			}


//				<state xml:space="preserve">Ln 23 	 Col 1 	 Ch 1 	INS 	BuildDB.21.sql</state>

			int i = ss.IndexOf("Ln ");
			int j = ss.IndexOf("Ch ");
			if (i == -1 || j == -1)
			{
				Log.Write("Unexpected 0006: {0}", ss);
				return new Point(-1, -1);
			}
			// Skip past "Ln " and "Ch " to the first digit of each number.
			i += 3;
			j += 3;
			// The line number ends at a space and the character count at a tab, following the
			// sample status text above.
			int k = ss.IndexOf(' ', i);
			int l = ss.IndexOf('\t', j);
			if (l == -1 || k == -1)
			{
				Log.Write("Unexpected 0007: {0}", ss);
				return new Point(-1, -1);
			}

			string sCh = ss.Substring(j, l - j);
			string sLn = ss.Substring(i, k-i);
			try
			{
				int ln = int.Parse(sLn);
				int ch = int.Parse(sCh);
				// Both values are 1-based in the status bar; "Ln 23 Ch 1" becomes Point(0, 22).
				return new Point(ch-1, ln-1); // column first
			}
			catch (Exception e) 
			{
				Log.Write("Unexpected exception parsing 0008 vals '{0}', {1}", ss, e);
				return new Point(-1, -1);
			}

		}
	}
	public override string ServerName
	{
		// figures out the server name
		get
		{
			// Parts: index 1 holds the server, 2 the user, 3 the database.
			LoadStatusParts();
			if (ss == null || ss.Length-1 < 1)
			{				
				Log.Write("0025 is wrong {0}", ss == null ? -1 : ss.Length);
				return "";
			}
			// Only the text before the first space is the server name.
			return ss[1].Split(" ".ToCharArray())[0];
		}
	}
	public override string DatabaseName
	{
		get 
		{
			LoadStatusParts();
			if (ss == null || ss.Length-1 < 3)
			{
				Log.Write("0024 is wrong {0}", ss == null ? -1 : ss.Length);
				return "";
			}
			return ss[3];
		}
	}
	public override string UserName
	{
		get 
		{
			LoadStatusParts();
			if (ss == null || ss.Length-1 < 2)
			{
				Log.Write("0026 is wrong {0}", ss == null ? -1 : ss.Length);
				return "";
			}
			return ss[2].Split(" ".ToCharArray())[0];
		}
	}
	public override void Refresh()
	{
		// Forces the next name lookup to reread the status bar.
		ss = null;
	}

	private void LoadStatusParts()
	{
		// reads the status parts of the pane that hosts the editor
		if (ss != null)  
			return;		// already done it

		// get the parent of the edit control
		IntPtr hwnd;
		hwnd = QueryEditorWindow.GetParent(WindowHandle);
		if (hwnd == IntPtr.Zero)
		{
			Log.Write("0020 1 is zero");
			return;  // failed
		}

		// up until a window of type GenericPane, go up to the parent
		IntPtr pParent = IntPtr.Zero;
		IntPtr pParentParent = IntPtr.Zero;
		String sClassName;
		// Climb parents until a GenericPane is reached, keeping the last two windows passed so the
		// pane's direct child and its child are known.
		do
		{
			pParentParent = pParent;
			pParent = hwnd;
			hwnd = QueryEditorWindow.GetParent(pParent);
			if (hwnd == IntPtr.Zero)
			{
				// No GenericPane above the editor, so nothing is cached.
				return;  // not hosted in a GenericPane
			}
			sClassName = GetWindowClassName(hwnd);
		} while (sClassName != "GenericPane");

		// Both must be set, so the editor must sit at least two levels below the pane's child.
		if (pParent == IntPtr.Zero || pParentParent == IntPtr.Zero)
		{
			Log.Write("0021 2 is zero");
			return;  // failed
		}

		// The sibling after pParentParent inside pParent is taken to be the window carrying the
		// status parts.
		pParent = QueryEditorWindow.FindWindowEx(pParent, pParentParent, null, IntPtr.Zero);

		if (pParent == IntPtr.Zero)
		{
			Log.Write("0010 is zero");
			ss = null;
		}
		else
			ss = GetStatusBarParts(pParent);
	}
}
