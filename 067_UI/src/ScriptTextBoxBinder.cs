/*
 * Attaches a Copy and Select All context menu to an existing LargeTextBox, replacing the box's
 * ContextMenu. Copy goes through an AppHelp.IllegalBulkCopy check before calling the box's Copy,
 * while Select All calls SelectAll directly.
 */
using ZalriLio.SQL.Controls;
using System.Windows.Forms;
using ZalriLio.LogRescue.Engine;
using System;

internal class ScriptTextBoxBinder
{
	#region Constructor, LargeTextBox
	private LargeTextBox m_LargeTextBox;
	
	public ScriptTextBoxBinder(LargeTextBox large)
	{
		m_LargeTextBox = large;
		// The menu's Click handlers reference this binder, so the binder stays reachable for as
		// long as the menu does.
		SetupContextMenu();
	}

	private void SetupContextMenu()
	{
		ContextMenu theMenu = new ContextMenu();

		MenuItem copyItem = new MenuItem(Messages.GetResourceString("CAPTION_COPY"));
		copyItem.Click += new System.EventHandler(this.copyMenuItem_Click);
		MenuItem selectAllItem = new MenuItem(Messages.GetResourceString("CAPTION_SELECTALL"));
		selectAllItem.Click += new System.EventHandler(this.selectAllMenuItem_Click);

		theMenu.MenuItems.Add(copyItem);
		theMenu.MenuItems.Add(selectAllItem);

		m_LargeTextBox.ContextMenu = theMenu;
	}

	private void copyMenuItem_Click(object sender, System.EventArgs e)
	{
		// When the check returns true, the method returns early and the clipboard is left
		// untouched.
		if (AppHelp.IllegalBulkCopy(true))
			return;
		m_LargeTextBox.Copy();
	}

	private void selectAllMenuItem_Click(object sender, System.EventArgs e)
	{
		m_LargeTextBox.SelectAll();
	}
	#endregion
}
