/*
 * Shows text in a rich text box with a Copy, Select all, Find and Find next context menu, a find
 * dialog, line scrolling and a Painted event. The constructor creates a FindForm and makes it an
 * owned form of AppSettings.MainWindow. Both the dialog's FindNext event and the Find next menu
 * item run OnFindNextClick, which reads the search text and passes it to the private Find. Find
 * reads the current selection through EM_GETSEL and searches forward from its end, or backward up
 * to its start. ScrollToLine works in relative terms: it asks the control for its first visible
 * line and scrolls by the difference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

internal sealed class CodeTextBox : System.Windows.Forms.RichTextBox
{
	#region Local variables

	private ContextMenu richtextbox_contextmenu = null;
	private FindForm findDialog;
	/// <summary>
	/// Backing delegate for Painted; WndProc calls it directly when it is not null.
	/// </summary>
	private EventHandler richTextBoxFinishedSelectionHandler;
	#endregion

	#region win32 constants

	private const int EM_GETFIRSTVISIBLELINE = 206;
	private const int EM_GETSEL = 176;

	#endregion

	#region win32 functions
	[DllImport("user32", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi)]

	private static extern int SendMessage(int hwnd, int wMsg, ref int wParam, ref int lParam);

	[DllImport("user32", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi)]
	private static extern int SendMessage(int hwnd, int wMsg, int wParam,
		int lParam);

	#endregion


	#region Events

	/// <summary>
	/// Raised after the base window procedure has handled message 0xf, once for every such message,
	/// so handlers should be cheap.
	/// </summary>
	internal event EventHandler Painted
	{
		add { richTextBoxFinishedSelectionHandler += value; }
		remove { richTextBoxFinishedSelectionHandler -= value; }
	}
	#endregion

	#region Public methods

	public CodeTextBox()
	{
		findDialog = new FindForm();
		CreateContextmenu();
		// AppSettings.MainWindow must already be set when a CodeTextBox is constructed, because
		// the find dialog is attached to it here.
		AppSettings.MainWindow.AddOwnedForm(findDialog);
		findDialog.FindNext += new EventHandler(OnFindNextClick);
	}

	private int GetFirstVisibleLine(Control control)
	{
		// Returns the zero-based index of the topmost visible line, as EM_GETFIRSTVISIBLELINE
		// defines it.
		int ret = SendMessage(control.Handle.ToInt32(), EM_GETFIRSTVISIBLELINE, 0, 0);
		return ret;
	}

	internal void ScrollToLine(int line)
	{
		this.ScrollToLine(this, line);
	}

	#endregion

	#region Private methods

	private void CreateContextmenu()
	{
		richtextbox_contextmenu = new ContextMenu();
		this.ContextMenu = richtextbox_contextmenu;

		// The shortcut keys let Ctrl+C, Ctrl+A, Ctrl+F and F3 work while the box has focus, not
		// only through the menu.
		richtextbox_contextmenu.MenuItems.Add(new MenuItem("Copy",new EventHandler(CopyMenuPressed),Shortcut.CtrlC));
		richtextbox_contextmenu.MenuItems.Add(new MenuItem("Select all", new EventHandler(SelectAllPressed),Shortcut.CtrlA));
		// A caption of "-" makes a separator line between the clipboard items and the find items.
		richtextbox_contextmenu.MenuItems.Add(new MenuItem("-"));
		richtextbox_contextmenu.MenuItems.Add(new MenuItem("Find...", new EventHandler(OnFindClick),Shortcut.CtrlF));
		richtextbox_contextmenu.MenuItems.Add(new MenuItem("Find next", new EventHandler(OnFindNextClick),Shortcut.F3));
	}

	private void SelectAllPressed(object sender, System.EventArgs e)
	{
		this.SelectAll();
	}

	private void CopyMenuPressed(object sender, System.EventArgs e)
	{
		this.Copy();
	}

	private void ScrollToLine(Control control, int requestedLine)
	{
		int xPos = GetFirstVisibleLine(control);
		xPos = requestedLine - xPos;
		// Message 0xB6 gets the line delta in lParam and zero in wParam.
		SendMessage(control.Handle.ToInt32(), 0xB6, 0, xPos);
		// After scrolling, the caret moves to the character at the top-left of the client area,
		// which is the start of the new top line.
		int charIndex = GetCharIndexFromPosition(new Point(0,0));
		SelectionStart = charIndex;
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		// Only a single click with nothing selected moves the caret to the clicked character
		// before the base handling. Double clicks and clicks over an existing selection are left
		// to the base control.
		if(e.Clicks == 1 && this.SelectionLength == 0)
		{
			int i = this.GetCharIndexFromPosition(new Point(e.X,e.Y));
			this.SelectionStart=i;
		}
		base.OnMouseDown (e);
	}


	protected override void WndProc(ref Message m)
	{
		// The base handler runs first, so subscribers see the control after it has processed the
		// message.
		base.WndProc (ref m);
		if(m.Msg == 0xf && richTextBoxFinishedSelectionHandler !=null)
		{
			richTextBoxFinishedSelectionHandler(this,EventArgs.Empty);
		}
	}
	#endregion

	#region Find Events

	public void OnFindClick(object sender, System.EventArgs e)
	{
		findDialog.ShowFindForm();
	}

	public void OnFindNextClick(object sender, System.EventArgs e)
	{
		// Focus returns to the text box so the selection made by the search is shown, and later F3
		// presses reach this control's menu shortcut.
		this.Focus();

		string value = findDialog.SearchText;

		// An empty search text opens the find dialog instead of searching.
		if(value.Length==0)
		{
			findDialog.ShowFindForm();
			return;
		}

		// Calls the private one-argument Find below, which hides the RichTextBox overload inside
		// this class.
		Find(value);
	}

	private void Find(string value)
	{
		// start and end receive the current selection's first and past-the-end character positions
		// from EM_GETSEL.
		int start = 0;
		int end = 0;

		// get current status of textbox
		SendMessage(this.Handle.ToInt32(), EM_GETSEL, ref start, ref end);

		RichTextBoxFinds searchOptions = findDialog.GetFindOptions;
		
		int location = -1;

		// distinguish search direction
		if((searchOptions&RichTextBoxFinds.Reverse)==RichTextBoxFinds.Reverse)
		{
			// A reverse search looks only at the text before the selection, from 0 up to start, so
			// the current hit is not found again. These calls with more arguments go to
			// RichTextBox.Find.
			location = Find(value,0,start,findDialog.GetFindOptions);
		}
		else
		{
			// A forward search begins at the end of the selection. With characters 10 to 15
			// selected it starts at 15, so repeated Find next steps past the current hit.
			// RichTextBox.Find selects what it finds, which sets up the next call.
			location = Find(value,end,findDialog.GetFindOptions);
		}

		// search was not successful if location remains -1
		if(location == -1)
		{
			string message = string.Format("Cannot find \"{0}\"",value);
			MessageBox.Show(message, "Source code",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}
	#endregion
}
