/*
 * A modal dialog for editing a Filter by tables, users, operations and a date range. The caller
 * fills the table and user lists with SetTableItems and SetUserItems, then calls SetFilter, which
 * ticks the lists and date boxes from the filter. On OK, the ticked state is written back into
 * that same Filter object, and GetFilter returns it. An empty collection in the filter means no
 * restriction, so it shows as every item ticked, and ticking every item stores an empty
 * collection.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.LogRescue.Engine;

#endregion

internal class SearchState : Form
{
	#region Constructor
	public SearchState()
	{
		InitializeComponent();

		// With CheckOnClick, one click toggles an item's box instead of first selecting the item.
		lstTables.CheckOnClick = true;
		lstUsers.CheckOnClick = true;
		lstOperations.CheckOnClick = true;

		// The operation list is fixed. Each item's Value is a boxed SimpleOperation, which
		// cmdOK_Click and SetFilter cast back.
		lstOperations.Items.Add(new NamedValue(Messages.GetResourceString("OPERATION_INSERT"), LogEntryExtract.SimpleOperation.Insert));
		lstOperations.Items.Add(new NamedValue(Messages.GetResourceString("OPERATION_UPDATE"), LogEntryExtract.SimpleOperation.Update));
		lstOperations.Items.Add(new NamedValue(Messages.GetResourceString("OPERATION_DELETE"), LogEntryExtract.SimpleOperation.Delete));
		lstOperations.Items.Add(new NamedValue(Messages.GetResourceString("OPERATION_DROPTABLE"), LogEntryExtract.SimpleOperation.DropTable));
		lstOperations.Items.Add(new NamedValue(Messages.GetResourceString("OPERATION_TRUNCATETABLE"), LogEntryExtract.SimpleOperation.TruncateTable));
	}
	#endregion

	#region Public Properties
	/// <summary>
	/// Replacing the items drops all check marks, so SetFilter must be called afterwards to restore
	/// them. BeginUpdate and EndUpdate hold off repainting while items are added.
	/// </summary>
	public void SetTableItems(NamedValueCollection items)
	{
		lstTables.BeginUpdate();

		lstTables.Items.Clear();

		foreach (NamedValue item in items)
			lstTables.Items.Add(item);

		lstTables.EndUpdate();
	}

	public void SetUserItems(NamedValueCollection items)
	{
		lstUsers.BeginUpdate();

		lstUsers.Items.Clear();

		foreach (NamedValue item in items)
			lstUsers.Items.Add(item);

		lstUsers.EndUpdate();
	}
	#endregion

	#region Public Methods
	public void ShowTablesTab()
	{
		MainTabs.SelectedTab = TablesTab;
	}

	public void ShowUsersTab()
	{
		MainTabs.SelectedTab = UsersTab;
	}

	public void ShowOperationsTab()
	{
		MainTabs.SelectedTab = OperationsTab;
	}

	public void ShowDateTab()
	{
		MainTabs.SelectedTab = DateTab;
	}
	#endregion

	#region Dispose
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if (components != null) 
				components.Dispose();
		}
		base.Dispose( disposing );
	}
	#endregion

	#region Designer Code
	internal System.Windows.Forms.TabControl MainTabs;
	internal System.Windows.Forms.TabPage TablesTab;
	internal System.Windows.Forms.TabPage UsersTab;
	internal System.Windows.Forms.TabPage DateTab;
	internal System.Windows.Forms.TabPage OperationsTab;
	private System.Windows.Forms.Button cmdAllTables;
	private System.Windows.Forms.Button cmdNoTables;
	private System.Windows.Forms.Label lblTables;
	private System.Windows.Forms.Label lblUsers;
	private System.Windows.Forms.Label lblDates;
	private System.Windows.Forms.Label lblOperations;
	private System.Windows.Forms.CheckedListBox lstTables;
	private System.Windows.Forms.CheckedListBox lstUsers;
	private System.Windows.Forms.CheckBox chkDateTo;
	private System.Windows.Forms.DateTimePicker dateTo;
	private System.Windows.Forms.CheckBox chkDateFrom;
	private System.Windows.Forms.DateTimePicker dateFrom;
	private System.Windows.Forms.CheckedListBox lstOperations;
	private System.Windows.Forms.Button cmdAllUsers;
	private System.Windows.Forms.Button cmdNoUsers;
	private System.Windows.Forms.Button cmdAllOperations;
	private System.Windows.Forms.Button cmdNoOperations;
	private System.Windows.Forms.Button cmdOK;
	private System.Windows.Forms.Button cmdCancel;

	/// <summary>
	/// Set only by SetFilter. cmdOK_Click writes into it without a null check, so SetFilter must
	/// run before the dialog is shown.
	/// </summary>
	private Filter filter;
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Used by the All and None buttons and by SetFilter when a filter collection is empty.
	/// </summary>
	private void SetItemsChecked(CheckedListBox lst, bool value)
	{
		lst.BeginUpdate();
		for (int i = 0; i < lst.Items.Count; i++)
			lst.SetItemChecked(i, value);
		lst.EndUpdate();
	}

	private void CheckAllUsers(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstUsers, true);
	}

	private void CheckNoUsers(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstUsers, false);
	}

	private void CheckAllTables(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstTables, true);
	}

	private void CheckNoTables(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstTables, false);
	}

	/// <summary>
	/// The picker is usable only while its box is ticked. An unticked box means that end of the
	/// range is open.
	/// </summary>
	private void chkDateFrom_CheckedChanged(object sender, System.EventArgs e)
	{
		dateFrom.Enabled = chkDateFrom.Checked;
	}

	private void chkDateTo_CheckedChanged(object sender, System.EventArgs e)
	{
		dateTo.Enabled = chkDateTo.Checked;
	}

	private void cmdOK_Click(object sender, System.EventArgs e)
	{
		// Store information about the tables
		filter.Tables.Clear();

		// Stays true until an unticked item is seen; the same flag is reused for users and
		// operations. For example, with three tables all ticked the constraints are added and then
		// cleared, leaving no table restriction. With two of three ticked, two constraints remain.
		bool noTablesSelected = true;

		for (int i = 0; i < lstTables.Items.Count; i++)
		{
			// Table values must be boxed ints and user values boxed shorts. Unboxing to any other
			// type throws InvalidCastException.
			NamedValue item = (NamedValue)lstTables.Items[i];

			if (lstTables.GetItemChecked(i))
				filter.Tables.Add(new TableConstraint((int)item.Value));
			else
				noTablesSelected = false;
		}

		if (noTablesSelected)
			filter.Tables.Clear();

		// Store information about the users
		noTablesSelected = true;

		filter.Users.Clear();

		for (int i = 0; i < lstUsers.Items.Count; i++)
		{
			NamedValue item = (NamedValue)lstUsers.Items[i];

			if (lstUsers.GetItemChecked(i))
			{
				// A user whose value is zero gets the two-argument UserConstraint, which also
				// receives the boxed value. Other users get the short-only constructor.
				if ((short)item.Value == 0)
					filter.Users.Add(new UserConstraint(item.Value, (short)item.Value));
				else
					filter.Users.Add(new UserConstraint((short)item.Value));
			}
			else
				noTablesSelected = false;
		}

		if (noTablesSelected)
			filter.Users.Clear();

		// Store information about the operations
		noTablesSelected = true;

		// Operations are emptied with RemoveAll, not Clear, both before the loop and when every
		// item is ticked.
		filter.Operations.RemoveAll();

		for (int i = 0; i < lstOperations.Items.Count; i++)
		{
			NamedValue item = (NamedValue)lstOperations.Items[i];

			if (lstOperations.GetItemChecked(i))
				filter.Operations.Add((LogEntryExtract.SimpleOperation)item.Value);
			else
				noTablesSelected = false;
		}

		if (noTablesSelected)
			filter.Operations.RemoveAll();

		// Store information about the date
		if (!chkDateFrom.Checked)
			filter.MinimumDateTime = DateTime.MinValue;
		else
			filter.MinimumDateTime = dateFrom.Value;

		// Unticked boxes store DateTime.MinValue and DateTime.MaxValue. These are the same values
		// SetFilter tests to decide whether to tick each box.
		if (!chkDateTo.Checked)
			filter.MaximumDateTime = DateTime.MaxValue;
		else
			filter.MaximumDateTime = dateTo.Value;

		// Setting DialogResult closes the modal dialog with OK. The Cancel button closes through
		// its own DialogResult and leaves the filter unchanged.
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// Item lists must already be filled, since only existing items are ticked. A non-empty
	/// collection ticks just the matching items, for example filter tables {5} ticks only the item
	/// whose value is 5. An empty collection ticks every item.
	/// </summary>
	public void SetFilter(Filter value)
	{
		filter = value;

		// Tables
		if (value.Tables.Count > 0)
		{
			lstTables.BeginUpdate();

			for (int i = 0; i < lstTables.Items.Count; i++)
			{
				NamedValue item = (NamedValue)lstTables.Items[i];

				lstTables.SetItemChecked(i, value.Tables.Contains((int)item.Value));
			}

			lstTables.EndUpdate();
		}
		else
			SetItemsChecked(lstTables, true);

		// Users
		if (value.Users.Count > 0)
		{
			lstUsers.BeginUpdate();

			for (int i = 0; i < lstUsers.Items.Count; i++)
			{
				NamedValue item = (NamedValue)lstUsers.Items[i];

				lstUsers.SetItemChecked(i, value.Users.Contains((short)item.Value));
			}

			lstUsers.EndUpdate();
		}
		else
			SetItemsChecked(lstUsers, true);

		// Operations
		if (value.Operations.Count > 0)
		{
			lstOperations.BeginUpdate();

			for (int i = 0; i < lstOperations.Items.Count; i++)
			{
				NamedValue item = (NamedValue)lstOperations.Items[i];

				lstOperations.SetItemChecked(i, value.Operations.Contains((LogEntryExtract.SimpleOperation)item.Value));
			}

			lstOperations.EndUpdate();
		}
		else
			SetItemsChecked(lstOperations, true);

		// Dates
		if (value.MinimumDateTime == DateTime.MinValue)
			chkDateFrom.Checked = false;
		else
		{
			// Ticking the box raises CheckedChanged, which enables the picker before it gets its
			// value.
			chkDateFrom.Checked = true;
			dateFrom.Value = value.MinimumDateTime;
		}

		if (value.MaximumDateTime == DateTime.MaxValue)
			chkDateTo.Checked = false;
		else
		{
			chkDateTo.Checked = true;
			dateTo.Value = value.MaximumDateTime;
		}
	}

	/// <summary>
	/// Returns the object passed to SetFilter, changed in place if OK was pressed.
	/// </summary>
	public Filter GetFilter()
	{
		return filter;
	}

	/// <summary>
	/// Layout, text and images come from the resources for SearchState, and button and checkbox
	/// events are wired here. The lists are filled only afterwards, in the constructor and by
	/// callers.
	/// </summary>
	private void InitializeComponent()
	{
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SearchState));
		this.MainTabs = new System.Windows.Forms.TabControl();
		this.TablesTab = new System.Windows.Forms.TabPage();
		this.cmdAllTables = new System.Windows.Forms.Button();
		this.lstTables = new System.Windows.Forms.CheckedListBox();
		this.lblTables = new System.Windows.Forms.Label();
		this.cmdNoTables = new System.Windows.Forms.Button();
		this.UsersTab = new System.Windows.Forms.TabPage();
		this.cmdAllUsers = new System.Windows.Forms.Button();
		this.cmdNoUsers = new System.Windows.Forms.Button();
		this.lstUsers = new System.Windows.Forms.CheckedListBox();
		this.lblUsers = new System.Windows.Forms.Label();
		this.DateTab = new System.Windows.Forms.TabPage();
		this.chkDateTo = new System.Windows.Forms.CheckBox();
		this.dateTo = new System.Windows.Forms.DateTimePicker();
		this.chkDateFrom = new System.Windows.Forms.CheckBox();
		this.dateFrom = new System.Windows.Forms.DateTimePicker();
		this.lblDates = new System.Windows.Forms.Label();
		this.OperationsTab = new System.Windows.Forms.TabPage();
		this.cmdAllOperations = new System.Windows.Forms.Button();
		this.cmdNoOperations = new System.Windows.Forms.Button();
		this.lstOperations = new System.Windows.Forms.CheckedListBox();
		this.lblOperations = new System.Windows.Forms.Label();
		this.cmdOK = new System.Windows.Forms.Button();
		this.cmdCancel = new System.Windows.Forms.Button();
		this.MainTabs.SuspendLayout();
		this.TablesTab.SuspendLayout();
		this.UsersTab.SuspendLayout();
		this.DateTab.SuspendLayout();
		this.OperationsTab.SuspendLayout();
		this.SuspendLayout();
		// 
		// MainTabs
		// 
		this.MainTabs.AccessibleDescription = resources.GetString("tabControl1.AccessibleDescription");
		this.MainTabs.AccessibleName = resources.GetString("tabControl1.AccessibleName");
		this.MainTabs.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControl1.Alignment")));
		this.MainTabs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControl1.Anchor")));
		this.MainTabs.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControl1.Appearance")));
		this.MainTabs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl1.BackgroundImage")));
		this.MainTabs.Controls.Add(this.TablesTab);
		this.MainTabs.Controls.Add(this.UsersTab);
		this.MainTabs.Controls.Add(this.DateTab);
		this.MainTabs.Controls.Add(this.OperationsTab);
		this.MainTabs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControl1.Dock")));
		this.MainTabs.Enabled = ((bool)(resources.GetObject("tabControl1.Enabled")));
		this.MainTabs.Font = ((System.Drawing.Font)(resources.GetObject("tabControl1.Font")));
		this.MainTabs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControl1.ImeMode")));
		this.MainTabs.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControl1.ItemSize")));
		this.MainTabs.Location = ((System.Drawing.Point)(resources.GetObject("tabControl1.Location")));
		this.MainTabs.Name = "tabControl1";
		this.MainTabs.Padding = ((System.Drawing.Point)(resources.GetObject("tabControl1.Padding")));
		this.MainTabs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControl1.RightToLeft")));
		this.MainTabs.SelectedIndex = 0;
		this.MainTabs.ShowToolTips = ((bool)(resources.GetObject("tabControl1.ShowToolTips")));
		this.MainTabs.Size = ((System.Drawing.Size)(resources.GetObject("tabControl1.Size")));
		this.MainTabs.TabIndex = ((int)(resources.GetObject("tabControl1.TabIndex")));
		this.MainTabs.Text = resources.GetString("tabControl1.Text");
		this.MainTabs.Visible = ((bool)(resources.GetObject("tabControl1.Visible")));
		// 
		// TablesTab
		// 
		this.TablesTab.AccessibleDescription = resources.GetString("tabTables.AccessibleDescription");
		this.TablesTab.AccessibleName = resources.GetString("tabTables.AccessibleName");
		this.TablesTab.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabTables.Anchor")));
		this.TablesTab.AutoScroll = ((bool)(resources.GetObject("tabTables.AutoScroll")));
		this.TablesTab.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabTables.AutoScrollMargin")));
		this.TablesTab.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabTables.AutoScrollMinSize")));
		this.TablesTab.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabTables.BackgroundImage")));
		this.TablesTab.Controls.Add(this.cmdAllTables);
		this.TablesTab.Controls.Add(this.lstTables);
		this.TablesTab.Controls.Add(this.lblTables);
		this.TablesTab.Controls.Add(this.cmdNoTables);
		this.TablesTab.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabTables.Dock")));
		this.TablesTab.Enabled = ((bool)(resources.GetObject("tabTables.Enabled")));
		this.TablesTab.Font = ((System.Drawing.Font)(resources.GetObject("tabTables.Font")));
		this.TablesTab.ImageIndex = ((int)(resources.GetObject("tabTables.ImageIndex")));
		this.TablesTab.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabTables.ImeMode")));
		this.TablesTab.Location = ((System.Drawing.Point)(resources.GetObject("tabTables.Location")));
		this.TablesTab.Name = "tabTables";
		this.TablesTab.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabTables.RightToLeft")));
		this.TablesTab.Size = ((System.Drawing.Size)(resources.GetObject("tabTables.Size")));
		this.TablesTab.TabIndex = ((int)(resources.GetObject("tabTables.TabIndex")));
		this.TablesTab.Text = resources.GetString("tabTables.Text");
		this.TablesTab.ToolTipText = resources.GetString("tabTables.ToolTipText");
		this.TablesTab.Visible = ((bool)(resources.GetObject("tabTables.Visible")));
		// 
		// cmdAllTables
		// 
		this.cmdAllTables.AccessibleDescription = resources.GetString("cmdAllTables.AccessibleDescription");
		this.cmdAllTables.AccessibleName = resources.GetString("cmdAllTables.AccessibleName");
		this.cmdAllTables.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAllTables.Anchor")));
		this.cmdAllTables.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAllTables.BackgroundImage")));
		this.cmdAllTables.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAllTables.Dock")));
		this.cmdAllTables.Enabled = ((bool)(resources.GetObject("cmdAllTables.Enabled")));
		this.cmdAllTables.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAllTables.FlatStyle")));
		this.cmdAllTables.Font = ((System.Drawing.Font)(resources.GetObject("cmdAllTables.Font")));
		this.cmdAllTables.Image = ((System.Drawing.Image)(resources.GetObject("cmdAllTables.Image")));
		this.cmdAllTables.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllTables.ImageAlign")));
		this.cmdAllTables.ImageIndex = ((int)(resources.GetObject("cmdAllTables.ImageIndex")));
		this.cmdAllTables.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAllTables.ImeMode")));
		this.cmdAllTables.Location = ((System.Drawing.Point)(resources.GetObject("cmdAllTables.Location")));
		this.cmdAllTables.Name = "cmdAllTables";
		this.cmdAllTables.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAllTables.RightToLeft")));
		this.cmdAllTables.Size = ((System.Drawing.Size)(resources.GetObject("cmdAllTables.Size")));
		this.cmdAllTables.TabIndex = ((int)(resources.GetObject("cmdAllTables.TabIndex")));
		this.cmdAllTables.Text = resources.GetString("cmdAllTables.Text");
		this.cmdAllTables.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllTables.TextAlign")));
		this.cmdAllTables.Visible = ((bool)(resources.GetObject("cmdAllTables.Visible")));
		this.cmdAllTables.Click += new System.EventHandler(this.CheckAllTables);
		// 
		// lstTables
		// 
		this.lstTables.AccessibleDescription = resources.GetString("lstTables.AccessibleDescription");
		this.lstTables.AccessibleName = resources.GetString("lstTables.AccessibleName");
		this.lstTables.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstTables.Anchor")));
		this.lstTables.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstTables.BackgroundImage")));
		this.lstTables.ColumnWidth = ((int)(resources.GetObject("lstTables.ColumnWidth")));
		this.lstTables.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstTables.Dock")));
		this.lstTables.Enabled = ((bool)(resources.GetObject("lstTables.Enabled")));
		this.lstTables.Font = ((System.Drawing.Font)(resources.GetObject("lstTables.Font")));
		this.lstTables.HorizontalExtent = ((int)(resources.GetObject("lstTables.HorizontalExtent")));
		this.lstTables.HorizontalScrollbar = ((bool)(resources.GetObject("lstTables.HorizontalScrollbar")));
		this.lstTables.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstTables.ImeMode")));
		this.lstTables.IntegralHeight = ((bool)(resources.GetObject("lstTables.IntegralHeight")));
		this.lstTables.Location = ((System.Drawing.Point)(resources.GetObject("lstTables.Location")));
		this.lstTables.Name = "lstTables";
		this.lstTables.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstTables.RightToLeft")));
		this.lstTables.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstTables.ScrollAlwaysVisible")));
		this.lstTables.Size = ((System.Drawing.Size)(resources.GetObject("lstTables.Size")));
		this.lstTables.TabIndex = ((int)(resources.GetObject("lstTables.TabIndex")));
		this.lstTables.Visible = ((bool)(resources.GetObject("lstTables.Visible")));
		// 
		// lblTables
		// 
		this.lblTables.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
		this.lblTables.AccessibleName = resources.GetString("label1.AccessibleName");
		this.lblTables.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
		this.lblTables.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
		this.lblTables.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
		this.lblTables.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
		this.lblTables.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
		this.lblTables.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
		this.lblTables.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
		this.lblTables.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
		this.lblTables.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
		this.lblTables.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
		this.lblTables.Name = "label1";
		this.lblTables.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
		this.lblTables.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
		this.lblTables.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
		this.lblTables.Text = resources.GetString("label1.Text");
		this.lblTables.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
		this.lblTables.Visible = ((bool)(resources.GetObject("label1.Visible")));
		// 
		// cmdNoTables
		// 
		this.cmdNoTables.AccessibleDescription = resources.GetString("cmdNoTables.AccessibleDescription");
		this.cmdNoTables.AccessibleName = resources.GetString("cmdNoTables.AccessibleName");
		this.cmdNoTables.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdNoTables.Anchor")));
		this.cmdNoTables.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdNoTables.BackgroundImage")));
		this.cmdNoTables.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdNoTables.Dock")));
		this.cmdNoTables.Enabled = ((bool)(resources.GetObject("cmdNoTables.Enabled")));
		this.cmdNoTables.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdNoTables.FlatStyle")));
		this.cmdNoTables.Font = ((System.Drawing.Font)(resources.GetObject("cmdNoTables.Font")));
		this.cmdNoTables.Image = ((System.Drawing.Image)(resources.GetObject("cmdNoTables.Image")));
		this.cmdNoTables.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoTables.ImageAlign")));
		this.cmdNoTables.ImageIndex = ((int)(resources.GetObject("cmdNoTables.ImageIndex")));
		this.cmdNoTables.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdNoTables.ImeMode")));
		this.cmdNoTables.Location = ((System.Drawing.Point)(resources.GetObject("cmdNoTables.Location")));
		this.cmdNoTables.Name = "cmdNoTables";
		this.cmdNoTables.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdNoTables.RightToLeft")));
		this.cmdNoTables.Size = ((System.Drawing.Size)(resources.GetObject("cmdNoTables.Size")));
		this.cmdNoTables.TabIndex = ((int)(resources.GetObject("cmdNoTables.TabIndex")));
		this.cmdNoTables.Text = resources.GetString("cmdNoTables.Text");
		this.cmdNoTables.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoTables.TextAlign")));
		this.cmdNoTables.Visible = ((bool)(resources.GetObject("cmdNoTables.Visible")));
		this.cmdNoTables.Click += new System.EventHandler(this.CheckNoTables);
		// 
		// UsersTab
		// 
		this.UsersTab.AccessibleDescription = resources.GetString("tabUsers.AccessibleDescription");
		this.UsersTab.AccessibleName = resources.GetString("tabUsers.AccessibleName");
		this.UsersTab.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabUsers.Anchor")));
		this.UsersTab.AutoScroll = ((bool)(resources.GetObject("tabUsers.AutoScroll")));
		this.UsersTab.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabUsers.AutoScrollMargin")));
		this.UsersTab.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabUsers.AutoScrollMinSize")));
		this.UsersTab.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabUsers.BackgroundImage")));
		this.UsersTab.Controls.Add(this.cmdAllUsers);
		this.UsersTab.Controls.Add(this.cmdNoUsers);
		this.UsersTab.Controls.Add(this.lstUsers);
		this.UsersTab.Controls.Add(this.lblUsers);
		this.UsersTab.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabUsers.Dock")));
		this.UsersTab.Enabled = ((bool)(resources.GetObject("tabUsers.Enabled")));
		this.UsersTab.Font = ((System.Drawing.Font)(resources.GetObject("tabUsers.Font")));
		this.UsersTab.ImageIndex = ((int)(resources.GetObject("tabUsers.ImageIndex")));
		this.UsersTab.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabUsers.ImeMode")));
		this.UsersTab.Location = ((System.Drawing.Point)(resources.GetObject("tabUsers.Location")));
		this.UsersTab.Name = "tabUsers";
		this.UsersTab.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabUsers.RightToLeft")));
		this.UsersTab.Size = ((System.Drawing.Size)(resources.GetObject("tabUsers.Size")));
		this.UsersTab.TabIndex = ((int)(resources.GetObject("tabUsers.TabIndex")));
		this.UsersTab.Text = resources.GetString("tabUsers.Text");
		this.UsersTab.ToolTipText = resources.GetString("tabUsers.ToolTipText");
		this.UsersTab.Visible = ((bool)(resources.GetObject("tabUsers.Visible")));
		// 
		// cmdAllUsers
		// 
		this.cmdAllUsers.AccessibleDescription = resources.GetString("cmdAllUsers.AccessibleDescription");
		this.cmdAllUsers.AccessibleName = resources.GetString("cmdAllUsers.AccessibleName");
		this.cmdAllUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAllUsers.Anchor")));
		this.cmdAllUsers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAllUsers.BackgroundImage")));
		this.cmdAllUsers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAllUsers.Dock")));
		this.cmdAllUsers.Enabled = ((bool)(resources.GetObject("cmdAllUsers.Enabled")));
		this.cmdAllUsers.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAllUsers.FlatStyle")));
		this.cmdAllUsers.Font = ((System.Drawing.Font)(resources.GetObject("cmdAllUsers.Font")));
		this.cmdAllUsers.Image = ((System.Drawing.Image)(resources.GetObject("cmdAllUsers.Image")));
		this.cmdAllUsers.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllUsers.ImageAlign")));
		this.cmdAllUsers.ImageIndex = ((int)(resources.GetObject("cmdAllUsers.ImageIndex")));
		this.cmdAllUsers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAllUsers.ImeMode")));
		this.cmdAllUsers.Location = ((System.Drawing.Point)(resources.GetObject("cmdAllUsers.Location")));
		this.cmdAllUsers.Name = "cmdAllUsers";
		this.cmdAllUsers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAllUsers.RightToLeft")));
		this.cmdAllUsers.Size = ((System.Drawing.Size)(resources.GetObject("cmdAllUsers.Size")));
		this.cmdAllUsers.TabIndex = ((int)(resources.GetObject("cmdAllUsers.TabIndex")));
		this.cmdAllUsers.Text = resources.GetString("cmdAllUsers.Text");
		this.cmdAllUsers.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllUsers.TextAlign")));
		this.cmdAllUsers.Visible = ((bool)(resources.GetObject("cmdAllUsers.Visible")));
		this.cmdAllUsers.Click += new System.EventHandler(this.CheckAllUsers);
		// 
		// cmdNoUsers
		// 
		this.cmdNoUsers.AccessibleDescription = resources.GetString("cmdNoUsers.AccessibleDescription");
		this.cmdNoUsers.AccessibleName = resources.GetString("cmdNoUsers.AccessibleName");
		this.cmdNoUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdNoUsers.Anchor")));
		this.cmdNoUsers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdNoUsers.BackgroundImage")));
		this.cmdNoUsers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdNoUsers.Dock")));
		this.cmdNoUsers.Enabled = ((bool)(resources.GetObject("cmdNoUsers.Enabled")));
		this.cmdNoUsers.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdNoUsers.FlatStyle")));
		this.cmdNoUsers.Font = ((System.Drawing.Font)(resources.GetObject("cmdNoUsers.Font")));
		this.cmdNoUsers.Image = ((System.Drawing.Image)(resources.GetObject("cmdNoUsers.Image")));
		this.cmdNoUsers.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoUsers.ImageAlign")));
		this.cmdNoUsers.ImageIndex = ((int)(resources.GetObject("cmdNoUsers.ImageIndex")));
		this.cmdNoUsers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdNoUsers.ImeMode")));
		this.cmdNoUsers.Location = ((System.Drawing.Point)(resources.GetObject("cmdNoUsers.Location")));
		this.cmdNoUsers.Name = "cmdNoUsers";
		this.cmdNoUsers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdNoUsers.RightToLeft")));
		this.cmdNoUsers.Size = ((System.Drawing.Size)(resources.GetObject("cmdNoUsers.Size")));
		this.cmdNoUsers.TabIndex = ((int)(resources.GetObject("cmdNoUsers.TabIndex")));
		this.cmdNoUsers.Text = resources.GetString("cmdNoUsers.Text");
		this.cmdNoUsers.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoUsers.TextAlign")));
		this.cmdNoUsers.Visible = ((bool)(resources.GetObject("cmdNoUsers.Visible")));
		this.cmdNoUsers.Click += new System.EventHandler(this.CheckNoUsers);
		// 
		// lstUsers
		// 
		this.lstUsers.AccessibleDescription = resources.GetString("lstUsers.AccessibleDescription");
		this.lstUsers.AccessibleName = resources.GetString("lstUsers.AccessibleName");
		this.lstUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstUsers.Anchor")));
		this.lstUsers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstUsers.BackgroundImage")));
		this.lstUsers.ColumnWidth = ((int)(resources.GetObject("lstUsers.ColumnWidth")));
		this.lstUsers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstUsers.Dock")));
		this.lstUsers.Enabled = ((bool)(resources.GetObject("lstUsers.Enabled")));
		this.lstUsers.Font = ((System.Drawing.Font)(resources.GetObject("lstUsers.Font")));
		this.lstUsers.HorizontalExtent = ((int)(resources.GetObject("lstUsers.HorizontalExtent")));
		this.lstUsers.HorizontalScrollbar = ((bool)(resources.GetObject("lstUsers.HorizontalScrollbar")));
		this.lstUsers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstUsers.ImeMode")));
		this.lstUsers.IntegralHeight = ((bool)(resources.GetObject("lstUsers.IntegralHeight")));
		this.lstUsers.Location = ((System.Drawing.Point)(resources.GetObject("lstUsers.Location")));
		this.lstUsers.Name = "lstUsers";
		this.lstUsers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstUsers.RightToLeft")));
		this.lstUsers.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstUsers.ScrollAlwaysVisible")));
		this.lstUsers.Size = ((System.Drawing.Size)(resources.GetObject("lstUsers.Size")));
		this.lstUsers.TabIndex = ((int)(resources.GetObject("lstUsers.TabIndex")));
		this.lstUsers.Visible = ((bool)(resources.GetObject("lstUsers.Visible")));
		// 
		// lblUsers
		// 
		this.lblUsers.AccessibleDescription = resources.GetString("label2.AccessibleDescription");
		this.lblUsers.AccessibleName = resources.GetString("label2.AccessibleName");
		this.lblUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label2.Anchor")));
		this.lblUsers.AutoSize = ((bool)(resources.GetObject("label2.AutoSize")));
		this.lblUsers.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label2.Dock")));
		this.lblUsers.Enabled = ((bool)(resources.GetObject("label2.Enabled")));
		this.lblUsers.Font = ((System.Drawing.Font)(resources.GetObject("label2.Font")));
		this.lblUsers.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
		this.lblUsers.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.ImageAlign")));
		this.lblUsers.ImageIndex = ((int)(resources.GetObject("label2.ImageIndex")));
		this.lblUsers.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label2.ImeMode")));
		this.lblUsers.Location = ((System.Drawing.Point)(resources.GetObject("label2.Location")));
		this.lblUsers.Name = "label2";
		this.lblUsers.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label2.RightToLeft")));
		this.lblUsers.Size = ((System.Drawing.Size)(resources.GetObject("label2.Size")));
		this.lblUsers.TabIndex = ((int)(resources.GetObject("label2.TabIndex")));
		this.lblUsers.Text = resources.GetString("label2.Text");
		this.lblUsers.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label2.TextAlign")));
		this.lblUsers.Visible = ((bool)(resources.GetObject("label2.Visible")));
		// 
		// DateTab
		// 
		this.DateTab.AccessibleDescription = resources.GetString("tabDate.AccessibleDescription");
		this.DateTab.AccessibleName = resources.GetString("tabDate.AccessibleName");
		this.DateTab.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabDate.Anchor")));
		this.DateTab.AutoScroll = ((bool)(resources.GetObject("tabDate.AutoScroll")));
		this.DateTab.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabDate.AutoScrollMargin")));
		this.DateTab.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabDate.AutoScrollMinSize")));
		this.DateTab.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabDate.BackgroundImage")));
		this.DateTab.Controls.Add(this.chkDateTo);
		this.DateTab.Controls.Add(this.dateTo);
		this.DateTab.Controls.Add(this.chkDateFrom);
		this.DateTab.Controls.Add(this.dateFrom);
		this.DateTab.Controls.Add(this.lblDates);
		this.DateTab.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabDate.Dock")));
		this.DateTab.Enabled = ((bool)(resources.GetObject("tabDate.Enabled")));
		this.DateTab.Font = ((System.Drawing.Font)(resources.GetObject("tabDate.Font")));
		this.DateTab.ImageIndex = ((int)(resources.GetObject("tabDate.ImageIndex")));
		this.DateTab.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabDate.ImeMode")));
		this.DateTab.Location = ((System.Drawing.Point)(resources.GetObject("tabDate.Location")));
		this.DateTab.Name = "tabDate";
		this.DateTab.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabDate.RightToLeft")));
		this.DateTab.Size = ((System.Drawing.Size)(resources.GetObject("tabDate.Size")));
		this.DateTab.TabIndex = ((int)(resources.GetObject("tabDate.TabIndex")));
		this.DateTab.Text = resources.GetString("tabDate.Text");
		this.DateTab.ToolTipText = resources.GetString("tabDate.ToolTipText");
		this.DateTab.Visible = ((bool)(resources.GetObject("tabDate.Visible")));
		// 
		// chkDateTo
		// 
		this.chkDateTo.AccessibleDescription = resources.GetString("chkDateTo.AccessibleDescription");
		this.chkDateTo.AccessibleName = resources.GetString("chkDateTo.AccessibleName");
		this.chkDateTo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkDateTo.Anchor")));
		this.chkDateTo.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkDateTo.Appearance")));
		this.chkDateTo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkDateTo.BackgroundImage")));
		this.chkDateTo.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateTo.CheckAlign")));
		this.chkDateTo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkDateTo.Dock")));
		this.chkDateTo.Enabled = ((bool)(resources.GetObject("chkDateTo.Enabled")));
		this.chkDateTo.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkDateTo.FlatStyle")));
		this.chkDateTo.Font = ((System.Drawing.Font)(resources.GetObject("chkDateTo.Font")));
		this.chkDateTo.Image = ((System.Drawing.Image)(resources.GetObject("chkDateTo.Image")));
		this.chkDateTo.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateTo.ImageAlign")));
		this.chkDateTo.ImageIndex = ((int)(resources.GetObject("chkDateTo.ImageIndex")));
		this.chkDateTo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkDateTo.ImeMode")));
		this.chkDateTo.Location = ((System.Drawing.Point)(resources.GetObject("chkDateTo.Location")));
		this.chkDateTo.Name = "chkDateTo";
		this.chkDateTo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkDateTo.RightToLeft")));
		this.chkDateTo.Size = ((System.Drawing.Size)(resources.GetObject("chkDateTo.Size")));
		this.chkDateTo.TabIndex = ((int)(resources.GetObject("chkDateTo.TabIndex")));
		this.chkDateTo.Text = resources.GetString("chkDateTo.Text");
		this.chkDateTo.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateTo.TextAlign")));
		this.chkDateTo.Visible = ((bool)(resources.GetObject("chkDateTo.Visible")));
		this.chkDateTo.CheckedChanged += new System.EventHandler(this.chkDateTo_CheckedChanged);
		// 
		// dateTo
		// 
		this.dateTo.AccessibleDescription = resources.GetString("dateTo.AccessibleDescription");
		this.dateTo.AccessibleName = resources.GetString("dateTo.AccessibleName");
		this.dateTo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dateTo.Anchor")));
		this.dateTo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dateTo.BackgroundImage")));
		this.dateTo.CalendarFont = ((System.Drawing.Font)(resources.GetObject("dateTo.CalendarFont")));
		this.dateTo.CustomFormat = "dd MMM yyyy HH:mm:ss";
		this.dateTo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dateTo.Dock")));
		this.dateTo.DropDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("dateTo.DropDownAlign")));
		this.dateTo.Enabled = ((bool)(resources.GetObject("dateTo.Enabled")));
		this.dateTo.Font = ((System.Drawing.Font)(resources.GetObject("dateTo.Font")));
		this.dateTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
		this.dateTo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dateTo.ImeMode")));
		this.dateTo.Location = ((System.Drawing.Point)(resources.GetObject("dateTo.Location")));
		this.dateTo.Name = "dateTo";
		this.dateTo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dateTo.RightToLeft")));
		this.dateTo.Size = ((System.Drawing.Size)(resources.GetObject("dateTo.Size")));
		this.dateTo.TabIndex = ((int)(resources.GetObject("dateTo.TabIndex")));
		this.dateTo.Visible = ((bool)(resources.GetObject("dateTo.Visible")));
		// 
		// chkDateFrom
		// 
		this.chkDateFrom.AccessibleDescription = resources.GetString("chkDateFrom.AccessibleDescription");
		this.chkDateFrom.AccessibleName = resources.GetString("chkDateFrom.AccessibleName");
		this.chkDateFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("chkDateFrom.Anchor")));
		this.chkDateFrom.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("chkDateFrom.Appearance")));
		this.chkDateFrom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("chkDateFrom.BackgroundImage")));
		this.chkDateFrom.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateFrom.CheckAlign")));
		this.chkDateFrom.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("chkDateFrom.Dock")));
		this.chkDateFrom.Enabled = ((bool)(resources.GetObject("chkDateFrom.Enabled")));
		this.chkDateFrom.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("chkDateFrom.FlatStyle")));
		this.chkDateFrom.Font = ((System.Drawing.Font)(resources.GetObject("chkDateFrom.Font")));
		this.chkDateFrom.Image = ((System.Drawing.Image)(resources.GetObject("chkDateFrom.Image")));
		this.chkDateFrom.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateFrom.ImageAlign")));
		this.chkDateFrom.ImageIndex = ((int)(resources.GetObject("chkDateFrom.ImageIndex")));
		this.chkDateFrom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("chkDateFrom.ImeMode")));
		this.chkDateFrom.Location = ((System.Drawing.Point)(resources.GetObject("chkDateFrom.Location")));
		this.chkDateFrom.Name = "chkDateFrom";
		this.chkDateFrom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("chkDateFrom.RightToLeft")));
		this.chkDateFrom.Size = ((System.Drawing.Size)(resources.GetObject("chkDateFrom.Size")));
		this.chkDateFrom.TabIndex = ((int)(resources.GetObject("chkDateFrom.TabIndex")));
		this.chkDateFrom.Text = resources.GetString("chkDateFrom.Text");
		this.chkDateFrom.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("chkDateFrom.TextAlign")));
		this.chkDateFrom.Visible = ((bool)(resources.GetObject("chkDateFrom.Visible")));
		this.chkDateFrom.CheckedChanged += new System.EventHandler(this.chkDateFrom_CheckedChanged);
		// 
		// dateFrom
		// 
		this.dateFrom.AccessibleDescription = resources.GetString("dateFrom.AccessibleDescription");
		this.dateFrom.AccessibleName = resources.GetString("dateFrom.AccessibleName");
		this.dateFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("dateFrom.Anchor")));
		this.dateFrom.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("dateFrom.BackgroundImage")));
		this.dateFrom.CalendarFont = ((System.Drawing.Font)(resources.GetObject("dateFrom.CalendarFont")));
		this.dateFrom.CustomFormat = "dd MMM yyyy HH:mm:ss";
		this.dateFrom.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("dateFrom.Dock")));
		this.dateFrom.DropDownAlign = ((System.Windows.Forms.LeftRightAlignment)(resources.GetObject("dateFrom.DropDownAlign")));
		this.dateFrom.Enabled = ((bool)(resources.GetObject("dateFrom.Enabled")));
		this.dateFrom.Font = ((System.Drawing.Font)(resources.GetObject("dateFrom.Font")));
		this.dateFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
		this.dateFrom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("dateFrom.ImeMode")));
		this.dateFrom.Location = ((System.Drawing.Point)(resources.GetObject("dateFrom.Location")));
		this.dateFrom.Name = "dateFrom";
		this.dateFrom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("dateFrom.RightToLeft")));
		this.dateFrom.Size = ((System.Drawing.Size)(resources.GetObject("dateFrom.Size")));
		this.dateFrom.TabIndex = ((int)(resources.GetObject("dateFrom.TabIndex")));
		this.dateFrom.Visible = ((bool)(resources.GetObject("dateFrom.Visible")));
		// 
		// lblDates
		// 
		this.lblDates.AccessibleDescription = resources.GetString("label3.AccessibleDescription");
		this.lblDates.AccessibleName = resources.GetString("label3.AccessibleName");
		this.lblDates.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label3.Anchor")));
		this.lblDates.AutoSize = ((bool)(resources.GetObject("label3.AutoSize")));
		this.lblDates.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label3.Dock")));
		this.lblDates.Enabled = ((bool)(resources.GetObject("label3.Enabled")));
		this.lblDates.Font = ((System.Drawing.Font)(resources.GetObject("label3.Font")));
		this.lblDates.Image = ((System.Drawing.Image)(resources.GetObject("label3.Image")));
		this.lblDates.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.ImageAlign")));
		this.lblDates.ImageIndex = ((int)(resources.GetObject("label3.ImageIndex")));
		this.lblDates.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label3.ImeMode")));
		this.lblDates.Location = ((System.Drawing.Point)(resources.GetObject("label3.Location")));
		this.lblDates.Name = "label3";
		this.lblDates.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label3.RightToLeft")));
		this.lblDates.Size = ((System.Drawing.Size)(resources.GetObject("label3.Size")));
		this.lblDates.TabIndex = ((int)(resources.GetObject("label3.TabIndex")));
		this.lblDates.Text = resources.GetString("label3.Text");
		this.lblDates.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label3.TextAlign")));
		this.lblDates.Visible = ((bool)(resources.GetObject("label3.Visible")));
		// 
		// OperationsTab
		// 
		this.OperationsTab.AccessibleDescription = resources.GetString("tabOperations.AccessibleDescription");
		this.OperationsTab.AccessibleName = resources.GetString("tabOperations.AccessibleName");
		this.OperationsTab.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabOperations.Anchor")));
		this.OperationsTab.AutoScroll = ((bool)(resources.GetObject("tabOperations.AutoScroll")));
		this.OperationsTab.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabOperations.AutoScrollMargin")));
		this.OperationsTab.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabOperations.AutoScrollMinSize")));
		this.OperationsTab.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabOperations.BackgroundImage")));
		this.OperationsTab.Controls.Add(this.cmdAllOperations);
		this.OperationsTab.Controls.Add(this.cmdNoOperations);
		this.OperationsTab.Controls.Add(this.lstOperations);
		this.OperationsTab.Controls.Add(this.lblOperations);
		this.OperationsTab.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabOperations.Dock")));
		this.OperationsTab.Enabled = ((bool)(resources.GetObject("tabOperations.Enabled")));
		this.OperationsTab.Font = ((System.Drawing.Font)(resources.GetObject("tabOperations.Font")));
		this.OperationsTab.ImageIndex = ((int)(resources.GetObject("tabOperations.ImageIndex")));
		this.OperationsTab.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabOperations.ImeMode")));
		this.OperationsTab.Location = ((System.Drawing.Point)(resources.GetObject("tabOperations.Location")));
		this.OperationsTab.Name = "tabOperations";
		this.OperationsTab.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabOperations.RightToLeft")));
		this.OperationsTab.Size = ((System.Drawing.Size)(resources.GetObject("tabOperations.Size")));
		this.OperationsTab.TabIndex = ((int)(resources.GetObject("tabOperations.TabIndex")));
		this.OperationsTab.Text = resources.GetString("tabOperations.Text");
		this.OperationsTab.ToolTipText = resources.GetString("tabOperations.ToolTipText");
		this.OperationsTab.Visible = ((bool)(resources.GetObject("tabOperations.Visible")));
		// 
		// cmdAllOperations
		// 
		this.cmdAllOperations.AccessibleDescription = resources.GetString("cmdAllOperations.AccessibleDescription");
		this.cmdAllOperations.AccessibleName = resources.GetString("cmdAllOperations.AccessibleName");
		this.cmdAllOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdAllOperations.Anchor")));
		this.cmdAllOperations.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdAllOperations.BackgroundImage")));
		this.cmdAllOperations.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdAllOperations.Dock")));
		this.cmdAllOperations.Enabled = ((bool)(resources.GetObject("cmdAllOperations.Enabled")));
		this.cmdAllOperations.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdAllOperations.FlatStyle")));
		this.cmdAllOperations.Font = ((System.Drawing.Font)(resources.GetObject("cmdAllOperations.Font")));
		this.cmdAllOperations.Image = ((System.Drawing.Image)(resources.GetObject("cmdAllOperations.Image")));
		this.cmdAllOperations.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllOperations.ImageAlign")));
		this.cmdAllOperations.ImageIndex = ((int)(resources.GetObject("cmdAllOperations.ImageIndex")));
		this.cmdAllOperations.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdAllOperations.ImeMode")));
		this.cmdAllOperations.Location = ((System.Drawing.Point)(resources.GetObject("cmdAllOperations.Location")));
		this.cmdAllOperations.Name = "cmdAllOperations";
		this.cmdAllOperations.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdAllOperations.RightToLeft")));
		this.cmdAllOperations.Size = ((System.Drawing.Size)(resources.GetObject("cmdAllOperations.Size")));
		this.cmdAllOperations.TabIndex = ((int)(resources.GetObject("cmdAllOperations.TabIndex")));
		this.cmdAllOperations.Text = resources.GetString("cmdAllOperations.Text");
		this.cmdAllOperations.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdAllOperations.TextAlign")));
		this.cmdAllOperations.Visible = ((bool)(resources.GetObject("cmdAllOperations.Visible")));
		this.cmdAllOperations.Click += new System.EventHandler(this.cmdAllOperations_Click);
		// 
		// cmdNoOperations
		// 
		this.cmdNoOperations.AccessibleDescription = resources.GetString("cmdNoOperations.AccessibleDescription");
		this.cmdNoOperations.AccessibleName = resources.GetString("cmdNoOperations.AccessibleName");
		this.cmdNoOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdNoOperations.Anchor")));
		this.cmdNoOperations.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdNoOperations.BackgroundImage")));
		this.cmdNoOperations.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdNoOperations.Dock")));
		this.cmdNoOperations.Enabled = ((bool)(resources.GetObject("cmdNoOperations.Enabled")));
		this.cmdNoOperations.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdNoOperations.FlatStyle")));
		this.cmdNoOperations.Font = ((System.Drawing.Font)(resources.GetObject("cmdNoOperations.Font")));
		this.cmdNoOperations.Image = ((System.Drawing.Image)(resources.GetObject("cmdNoOperations.Image")));
		this.cmdNoOperations.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoOperations.ImageAlign")));
		this.cmdNoOperations.ImageIndex = ((int)(resources.GetObject("cmdNoOperations.ImageIndex")));
		this.cmdNoOperations.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdNoOperations.ImeMode")));
		this.cmdNoOperations.Location = ((System.Drawing.Point)(resources.GetObject("cmdNoOperations.Location")));
		this.cmdNoOperations.Name = "cmdNoOperations";
		this.cmdNoOperations.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdNoOperations.RightToLeft")));
		this.cmdNoOperations.Size = ((System.Drawing.Size)(resources.GetObject("cmdNoOperations.Size")));
		this.cmdNoOperations.TabIndex = ((int)(resources.GetObject("cmdNoOperations.TabIndex")));
		this.cmdNoOperations.Text = resources.GetString("cmdNoOperations.Text");
		this.cmdNoOperations.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdNoOperations.TextAlign")));
		this.cmdNoOperations.Visible = ((bool)(resources.GetObject("cmdNoOperations.Visible")));
		this.cmdNoOperations.Click += new System.EventHandler(this.cmdNoOperations_Click);
		// 
		// lstOperations
		// 
		this.lstOperations.AccessibleDescription = resources.GetString("lstOperations.AccessibleDescription");
		this.lstOperations.AccessibleName = resources.GetString("lstOperations.AccessibleName");
		this.lstOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("lstOperations.Anchor")));
		this.lstOperations.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("lstOperations.BackgroundImage")));
		this.lstOperations.ColumnWidth = ((int)(resources.GetObject("lstOperations.ColumnWidth")));
		this.lstOperations.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("lstOperations.Dock")));
		this.lstOperations.Enabled = ((bool)(resources.GetObject("lstOperations.Enabled")));
		this.lstOperations.Font = ((System.Drawing.Font)(resources.GetObject("lstOperations.Font")));
		this.lstOperations.HorizontalExtent = ((int)(resources.GetObject("lstOperations.HorizontalExtent")));
		this.lstOperations.HorizontalScrollbar = ((bool)(resources.GetObject("lstOperations.HorizontalScrollbar")));
		this.lstOperations.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lstOperations.ImeMode")));
		this.lstOperations.IntegralHeight = ((bool)(resources.GetObject("lstOperations.IntegralHeight")));
		this.lstOperations.Location = ((System.Drawing.Point)(resources.GetObject("lstOperations.Location")));
		this.lstOperations.Name = "lstOperations";
		this.lstOperations.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("lstOperations.RightToLeft")));
		this.lstOperations.ScrollAlwaysVisible = ((bool)(resources.GetObject("lstOperations.ScrollAlwaysVisible")));
		this.lstOperations.Size = ((System.Drawing.Size)(resources.GetObject("lstOperations.Size")));
		this.lstOperations.TabIndex = ((int)(resources.GetObject("lstOperations.TabIndex")));
		this.lstOperations.Visible = ((bool)(resources.GetObject("lstOperations.Visible")));
		// 
		// lblOperations
		// 
		this.lblOperations.AccessibleDescription = resources.GetString("label4.AccessibleDescription");
		this.lblOperations.AccessibleName = resources.GetString("label4.AccessibleName");
		this.lblOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label4.Anchor")));
		this.lblOperations.AutoSize = ((bool)(resources.GetObject("label4.AutoSize")));
		this.lblOperations.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label4.Dock")));
		this.lblOperations.Enabled = ((bool)(resources.GetObject("label4.Enabled")));
		this.lblOperations.Font = ((System.Drawing.Font)(resources.GetObject("label4.Font")));
		this.lblOperations.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
		this.lblOperations.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.ImageAlign")));
		this.lblOperations.ImageIndex = ((int)(resources.GetObject("label4.ImageIndex")));
		this.lblOperations.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label4.ImeMode")));
		this.lblOperations.Location = ((System.Drawing.Point)(resources.GetObject("label4.Location")));
		this.lblOperations.Name = "label4";
		this.lblOperations.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label4.RightToLeft")));
		this.lblOperations.Size = ((System.Drawing.Size)(resources.GetObject("label4.Size")));
		this.lblOperations.TabIndex = ((int)(resources.GetObject("label4.TabIndex")));
		this.lblOperations.Text = resources.GetString("label4.Text");
		this.lblOperations.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label4.TextAlign")));
		this.lblOperations.Visible = ((bool)(resources.GetObject("label4.Visible")));
		// 
		// cmdOK
		// 
		this.cmdOK.AccessibleDescription = resources.GetString("cmdOK.AccessibleDescription");
		this.cmdOK.AccessibleName = resources.GetString("cmdOK.AccessibleName");
		this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdOK.Anchor")));
		this.cmdOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdOK.BackgroundImage")));
		this.cmdOK.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdOK.Dock")));
		this.cmdOK.Enabled = ((bool)(resources.GetObject("cmdOK.Enabled")));
		this.cmdOK.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdOK.FlatStyle")));
		this.cmdOK.Font = ((System.Drawing.Font)(resources.GetObject("cmdOK.Font")));
		this.cmdOK.Image = ((System.Drawing.Image)(resources.GetObject("cmdOK.Image")));
		this.cmdOK.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.ImageAlign")));
		this.cmdOK.ImageIndex = ((int)(resources.GetObject("cmdOK.ImageIndex")));
		this.cmdOK.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdOK.ImeMode")));
		this.cmdOK.Location = ((System.Drawing.Point)(resources.GetObject("cmdOK.Location")));
		this.cmdOK.Name = "cmdOK";
		this.cmdOK.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdOK.RightToLeft")));
		this.cmdOK.Size = ((System.Drawing.Size)(resources.GetObject("cmdOK.Size")));
		this.cmdOK.TabIndex = ((int)(resources.GetObject("cmdOK.TabIndex")));
		this.cmdOK.Text = resources.GetString("cmdOK.Text");
		this.cmdOK.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdOK.TextAlign")));
		this.cmdOK.Visible = ((bool)(resources.GetObject("cmdOK.Visible")));
		this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
		// 
		// cmdCancel
		// 
		this.cmdCancel.AccessibleDescription = resources.GetString("cmdCancel.AccessibleDescription");
		this.cmdCancel.AccessibleName = resources.GetString("cmdCancel.AccessibleName");
		this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("cmdCancel.Anchor")));
		this.cmdCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmdCancel.BackgroundImage")));
		this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cmdCancel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("cmdCancel.Dock")));
		this.cmdCancel.Enabled = ((bool)(resources.GetObject("cmdCancel.Enabled")));
		this.cmdCancel.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("cmdCancel.FlatStyle")));
		this.cmdCancel.Font = ((System.Drawing.Font)(resources.GetObject("cmdCancel.Font")));
		this.cmdCancel.Image = ((System.Drawing.Image)(resources.GetObject("cmdCancel.Image")));
		this.cmdCancel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.ImageAlign")));
		this.cmdCancel.ImageIndex = ((int)(resources.GetObject("cmdCancel.ImageIndex")));
		this.cmdCancel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("cmdCancel.ImeMode")));
		this.cmdCancel.Location = ((System.Drawing.Point)(resources.GetObject("cmdCancel.Location")));
		this.cmdCancel.Name = "cmdCancel";
		this.cmdCancel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("cmdCancel.RightToLeft")));
		this.cmdCancel.Size = ((System.Drawing.Size)(resources.GetObject("cmdCancel.Size")));
		this.cmdCancel.TabIndex = ((int)(resources.GetObject("cmdCancel.TabIndex")));
		this.cmdCancel.Text = resources.GetString("cmdCancel.Text");
		this.cmdCancel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("cmdCancel.TextAlign")));
		this.cmdCancel.Visible = ((bool)(resources.GetObject("cmdCancel.Visible")));
		// 
		// SearchState
		// 
		this.AcceptButton = this.cmdOK;
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.CancelButton = this.cmdCancel;
		this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
		this.Controls.Add(this.cmdOK);
		this.Controls.Add(this.MainTabs);
		this.Controls.Add(this.cmdCancel);
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.MaximizeBox = false;
		this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
		this.MinimizeBox = false;
		this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
		this.Name = "frmFilter";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.ShowInTaskbar = false;
		this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
		this.Text = resources.GetString("$this.Text");
		this.MainTabs.ResumeLayout(false);
		this.TablesTab.ResumeLayout(false);
		this.UsersTab.ResumeLayout(false);
		this.DateTab.ResumeLayout(false);
		this.OperationsTab.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Capture help key when the dialog has focus
	/// </summary>
	protected override bool ProcessDialogKey(Keys keyData)
	{
		// F1 opens the dialog's help topic. Returning true marks the key as handled, so the base
		// class does not process it.
		if (keyData == Keys.F1)
		{
			AppHelp.ShowTopic(1585);
			return (true);
		}

		return base.ProcessDialogKey(keyData);
	}

	private void cmdAllOperations_Click(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstOperations, true);
	}

	private void cmdNoOperations_Click(object sender, System.EventArgs e)
	{
		SetItemsChecked(lstOperations, false);
	}
	#endregion
}
