using ZalriLio.LogRescue.Grid;

partial class BackupFilePasswordControl
{
	private LightweightGrid m_Grid;
	private DevExpress.XtraBars.BarManager barManager1;
	private DevExpress.XtraBars.BarDockControl barDockControlTop;
	private DevExpress.XtraBars.BarDockControl barDockControlBottom;
	private DevExpress.XtraBars.BarDockControl barDockControlLeft;
	private DevExpress.XtraBars.BarDockControl barDockControlRight;
	private DevExpress.XtraBars.Bar bar1;
	private DevExpress.XtraBars.BarLargeButtonItem barLargeButtonItem1;
	private DevExpress.XtraBars.BarButtonItem m_SelectAll;
	private DevExpress.XtraBars.BarButtonItem m_ClearSelection;
	private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
	private System.Windows.Forms.GroupBox m_PasswordGroup;
	private System.Windows.Forms.Button m_Apply;
	private System.Windows.Forms.TextBox m_Password;

	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BackupFilePasswordControl));
		this.m_Grid = new ZalriLio.LogRescue.Grid.LightweightGrid();
		this.barManager1 = new DevExpress.XtraBars.BarManager();
		this.bar1 = new DevExpress.XtraBars.Bar();
		this.m_SelectAll = new DevExpress.XtraBars.BarButtonItem();
		this.m_ClearSelection = new DevExpress.XtraBars.BarButtonItem();
		this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		this.barLargeButtonItem1 = new DevExpress.XtraBars.BarLargeButtonItem();
		this.m_PasswordGroup = new System.Windows.Forms.GroupBox();
		this.m_Apply = new System.Windows.Forms.Button();
		this.m_Password = new System.Windows.Forms.TextBox();
		((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
		this.m_PasswordGroup.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_Grid
		// 
		this.m_Grid.AccessibleDescription = resources.GetString("m_Grid.AccessibleDescription");
		this.m_Grid.AccessibleName = resources.GetString("m_Grid.AccessibleName");
		this.m_Grid.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Grid.Anchor")));
		this.m_Grid.AutoScroll = ((bool)(resources.GetObject("m_Grid.AutoScroll")));
		this.m_Grid.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMargin")));
		this.m_Grid.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_Grid.AutoScrollMinSize")));
		this.m_Grid.BackColor = System.Drawing.SystemColors.Window;
		this.m_Grid.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Grid.BackgroundImage")));
		this.m_Grid.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
		this.m_Grid.CanFilter = true;
		this.m_Grid.CanGroup = true;
		this.m_Grid.CanMoveColumns = true;
		this.m_Grid.CanSort = true;
		this.m_Grid.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Grid.Dock")));
		this.m_Grid.Enabled = ((bool)(resources.GetObject("m_Grid.Enabled")));
		this.m_Grid.Font = ((System.Drawing.Font)(resources.GetObject("m_Grid.Font")));
		this.m_Grid.HighlightColor = System.Drawing.Color.Red;
		this.m_Grid.HighlightSelectedCell = false;
		this.m_Grid.HighlightSelectedRow = true;
		this.m_Grid.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Grid.ImeMode")));
		this.m_Grid.Location = ((System.Drawing.Point)(resources.GetObject("m_Grid.Location")));
		this.m_Grid.Name = "m_Grid";
		this.m_Grid.NoDataImage = ((System.Drawing.Image)(resources.GetObject("m_Grid.NoDataImage")));
		this.m_Grid.NoDataMessage = "No password-protected backup files.";
		this.m_Grid.NoDataMessageColor = System.Drawing.SystemColors.ControlText;
		this.m_Grid.NoDataMessageColorDisabled = System.Drawing.SystemColors.ControlDark;
		this.m_Grid.RenderDisabledNoDataImage = true;
		this.m_Grid.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Grid.RightToLeft")));
		this.m_Grid.SelectedActualRow = -1;
		this.m_Grid.ShowCheckboxes = true;
		this.m_Grid.ShowGroupingBar = false;
		this.m_Grid.ShowHorizontalLines = true;
		this.m_Grid.Size = ((System.Drawing.Size)(resources.GetObject("m_Grid.Size")));
		this.m_Grid.TabIndex = ((int)(resources.GetObject("m_Grid.TabIndex")));
		this.m_Grid.Visible = ((bool)(resources.GetObject("m_Grid.Visible")));
		this.m_Grid.SetCellCheck += new ZalriLio.LogRescue.Grid.SetCellCheckDelegate(this.m_Grid_SetCellCheck);
		this.m_Grid.GetData += new ZalriLio.LogRescue.Grid.GetDataDelegate(this.m_Grid_GetData);
		this.m_Grid.RowChange += new ZalriLio.LogRescue.Grid.RowEventDelegate(this.m_Grid_RowChange);
		this.m_Grid.GetCell += new ZalriLio.LogRescue.Grid.GetCellDelegate(this.m_Grid_GetCell);
		this.m_Grid.GetCellCheck += new ZalriLio.LogRescue.Grid.GetCellCheckDelegate(this.m_Grid_GetCellCheck);
		// 
		// barManager1
		// 
		this.barManager1.AllowCustomization = false;
		this.barManager1.AllowMoveBarOnToolbar = false;
		this.barManager1.AllowQuickCustomization = false;
		this.barManager1.AllowShowToolbarsPopup = false;
		this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this.bar1});
		this.barManager1.Controller = this.barAndDockingController1;
		this.barManager1.DockControls.Add(this.barDockControlTop);
		this.barManager1.DockControls.Add(this.barDockControlBottom);
		this.barManager1.DockControls.Add(this.barDockControlLeft);
		this.barManager1.DockControls.Add(this.barDockControlRight);
		this.barManager1.Form = this;
		this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this.barLargeButtonItem1,
        this.m_SelectAll,
        this.m_ClearSelection});
		this.barManager1.MaxItemId = 3;
		// 
		// bar1
		// 
		this.bar1.BarName = "Custom 1";
		this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
		this.bar1.DockCol = 0;
		this.bar1.DockRow = 0;
		this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this.m_SelectAll),
        new DevExpress.XtraBars.LinkPersistInfo(this.m_ClearSelection)});
		this.bar1.OptionsBar.AllowQuickCustomization = false;
		this.bar1.OptionsBar.DrawDragBorder = false;
		this.bar1.OptionsBar.RotateWhenVertical = false;
		this.bar1.Text = resources.GetString("bar1.Text");
		// 
		// m_SelectAll
		// 
		this.m_SelectAll.Caption = resources.GetString("m_SelectAll.Caption");
		this.m_SelectAll.Description = resources.GetString("m_SelectAll.Description");
		this.m_SelectAll.Glyph = ((System.Drawing.Image)(resources.GetObject("m_SelectAll.Glyph")));
		this.m_SelectAll.Hint = resources.GetString("m_SelectAll.Hint");
		this.m_SelectAll.Id = 1;
		this.m_SelectAll.Name = "m_SelectAll";
		this.m_SelectAll.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
		this.m_SelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnSelectAll);
		// 
		// m_ClearSelection
		// 
		this.m_ClearSelection.Caption = resources.GetString("m_ClearSelection.Caption");
		this.m_ClearSelection.Description = resources.GetString("m_ClearSelection.Description");
		this.m_ClearSelection.Glyph = ((System.Drawing.Image)(resources.GetObject("m_ClearSelection.Glyph")));
		this.m_ClearSelection.Hint = resources.GetString("m_ClearSelection.Hint");
		this.m_ClearSelection.Id = 2;
		this.m_ClearSelection.Name = "m_ClearSelection";
		this.m_ClearSelection.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
		this.m_ClearSelection.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnClearSelection);
		// 
		// barAndDockingController1
		// 
		this.barAndDockingController1.PaintStyleName = "OfficeXP";
		// 
		// barDockControlTop
		// 
		this.barDockControlTop.AccessibleDescription = resources.GetString("barDockControlTop.AccessibleDescription");
		this.barDockControlTop.AccessibleName = resources.GetString("barDockControlTop.AccessibleName");
		this.barDockControlTop.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barDockControlTop.Anchor")));
		this.barDockControlTop.Enabled = ((bool)(resources.GetObject("barDockControlTop.Enabled")));
		this.barDockControlTop.Font = ((System.Drawing.Font)(resources.GetObject("barDockControlTop.Font")));
		this.barDockControlTop.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barDockControlTop.ImeMode")));
		this.barDockControlTop.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barDockControlTop.RightToLeft")));
		this.barDockControlTop.Text = resources.GetString("barDockControlTop.Text");
		this.barDockControlTop.Visible = ((bool)(resources.GetObject("barDockControlTop.Visible")));
		// 
		// barDockControlBottom
		// 
		this.barDockControlBottom.AccessibleDescription = resources.GetString("barDockControlBottom.AccessibleDescription");
		this.barDockControlBottom.AccessibleName = resources.GetString("barDockControlBottom.AccessibleName");
		this.barDockControlBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barDockControlBottom.Anchor")));
		this.barDockControlBottom.Enabled = ((bool)(resources.GetObject("barDockControlBottom.Enabled")));
		this.barDockControlBottom.Font = ((System.Drawing.Font)(resources.GetObject("barDockControlBottom.Font")));
		this.barDockControlBottom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barDockControlBottom.ImeMode")));
		this.barDockControlBottom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barDockControlBottom.RightToLeft")));
		this.barDockControlBottom.Text = resources.GetString("barDockControlBottom.Text");
		this.barDockControlBottom.Visible = ((bool)(resources.GetObject("barDockControlBottom.Visible")));
		// 
		// barDockControlLeft
		// 
		this.barDockControlLeft.AccessibleDescription = resources.GetString("barDockControlLeft.AccessibleDescription");
		this.barDockControlLeft.AccessibleName = resources.GetString("barDockControlLeft.AccessibleName");
		this.barDockControlLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barDockControlLeft.Anchor")));
		this.barDockControlLeft.Enabled = ((bool)(resources.GetObject("barDockControlLeft.Enabled")));
		this.barDockControlLeft.Font = ((System.Drawing.Font)(resources.GetObject("barDockControlLeft.Font")));
		this.barDockControlLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barDockControlLeft.ImeMode")));
		this.barDockControlLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barDockControlLeft.RightToLeft")));
		this.barDockControlLeft.Text = resources.GetString("barDockControlLeft.Text");
		this.barDockControlLeft.Visible = ((bool)(resources.GetObject("barDockControlLeft.Visible")));
		// 
		// barDockControlRight
		// 
		this.barDockControlRight.AccessibleDescription = resources.GetString("barDockControlRight.AccessibleDescription");
		this.barDockControlRight.AccessibleName = resources.GetString("barDockControlRight.AccessibleName");
		this.barDockControlRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barDockControlRight.Anchor")));
		this.barDockControlRight.Enabled = ((bool)(resources.GetObject("barDockControlRight.Enabled")));
		this.barDockControlRight.Font = ((System.Drawing.Font)(resources.GetObject("barDockControlRight.Font")));
		this.barDockControlRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barDockControlRight.ImeMode")));
		this.barDockControlRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barDockControlRight.RightToLeft")));
		this.barDockControlRight.Text = resources.GetString("barDockControlRight.Text");
		this.barDockControlRight.Visible = ((bool)(resources.GetObject("barDockControlRight.Visible")));
		// 
		// barLargeButtonItem1
		// 
		this.barLargeButtonItem1.Caption = resources.GetString("barLargeButtonItem1.Caption");
		this.barLargeButtonItem1.Description = resources.GetString("barLargeButtonItem1.Description");
		this.barLargeButtonItem1.Hint = resources.GetString("barLargeButtonItem1.Hint");
		this.barLargeButtonItem1.Id = 0;
		this.barLargeButtonItem1.Name = "barLargeButtonItem1";
		// 
		// m_PasswordGroup
		// 
		this.m_PasswordGroup.AccessibleDescription = resources.GetString("m_PasswordGroup.AccessibleDescription");
		this.m_PasswordGroup.AccessibleName = resources.GetString("m_PasswordGroup.AccessibleName");
		this.m_PasswordGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_PasswordGroup.Anchor")));
		this.m_PasswordGroup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_PasswordGroup.BackgroundImage")));
		this.m_PasswordGroup.Controls.Add(this.m_Apply);
		this.m_PasswordGroup.Controls.Add(this.m_Password);
		this.m_PasswordGroup.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_PasswordGroup.Dock")));
		this.m_PasswordGroup.Enabled = ((bool)(resources.GetObject("m_PasswordGroup.Enabled")));
		this.m_PasswordGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.m_PasswordGroup.Font = ((System.Drawing.Font)(resources.GetObject("m_PasswordGroup.Font")));
		this.m_PasswordGroup.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_PasswordGroup.ImeMode")));
		this.m_PasswordGroup.Location = ((System.Drawing.Point)(resources.GetObject("m_PasswordGroup.Location")));
		this.m_PasswordGroup.Name = "m_PasswordGroup";
		this.m_PasswordGroup.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_PasswordGroup.RightToLeft")));
		this.m_PasswordGroup.Size = ((System.Drawing.Size)(resources.GetObject("m_PasswordGroup.Size")));
		this.m_PasswordGroup.TabIndex = ((int)(resources.GetObject("m_PasswordGroup.TabIndex")));
		this.m_PasswordGroup.TabStop = false;
		this.m_PasswordGroup.Text = resources.GetString("m_PasswordGroup.Text");
		this.m_PasswordGroup.Visible = ((bool)(resources.GetObject("m_PasswordGroup.Visible")));
		// 
		// m_Apply
		// 
		this.m_Apply.AccessibleDescription = resources.GetString("m_Apply.AccessibleDescription");
		this.m_Apply.AccessibleName = resources.GetString("m_Apply.AccessibleName");
		this.m_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Apply.Anchor")));
		this.m_Apply.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Apply.BackgroundImage")));
		this.m_Apply.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Apply.Dock")));
		this.m_Apply.Enabled = ((bool)(resources.GetObject("m_Apply.Enabled")));
		this.m_Apply.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_Apply.FlatStyle")));
		this.m_Apply.Font = ((System.Drawing.Font)(resources.GetObject("m_Apply.Font")));
		this.m_Apply.Image = ((System.Drawing.Image)(resources.GetObject("m_Apply.Image")));
		this.m_Apply.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Apply.ImageAlign")));
		this.m_Apply.ImageIndex = ((int)(resources.GetObject("m_Apply.ImageIndex")));
		this.m_Apply.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Apply.ImeMode")));
		this.m_Apply.Location = ((System.Drawing.Point)(resources.GetObject("m_Apply.Location")));
		this.m_Apply.Name = "m_Apply";
		this.m_Apply.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Apply.RightToLeft")));
		this.m_Apply.Size = ((System.Drawing.Size)(resources.GetObject("m_Apply.Size")));
		this.m_Apply.TabIndex = ((int)(resources.GetObject("m_Apply.TabIndex")));
		this.m_Apply.Text = resources.GetString("m_Apply.Text");
		this.m_Apply.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_Apply.TextAlign")));
		this.m_Apply.Visible = ((bool)(resources.GetObject("m_Apply.Visible")));
		this.m_Apply.Click += new System.EventHandler(this.OnApply);
		// 
		// m_Password
		// 
		this.m_Password.AccessibleDescription = resources.GetString("m_Password.AccessibleDescription");
		this.m_Password.AccessibleName = resources.GetString("m_Password.AccessibleName");
		this.m_Password.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_Password.Anchor")));
		this.m_Password.AutoSize = ((bool)(resources.GetObject("m_Password.AutoSize")));
		this.m_Password.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Password.BackgroundImage")));
		this.m_Password.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_Password.Dock")));
		this.m_Password.Enabled = ((bool)(resources.GetObject("m_Password.Enabled")));
		this.m_Password.Font = ((System.Drawing.Font)(resources.GetObject("m_Password.Font")));
		this.m_Password.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_Password.ImeMode")));
		this.m_Password.Location = ((System.Drawing.Point)(resources.GetObject("m_Password.Location")));
		this.m_Password.MaxLength = ((int)(resources.GetObject("m_Password.MaxLength")));
		this.m_Password.Multiline = ((bool)(resources.GetObject("m_Password.Multiline")));
		this.m_Password.Name = "m_Password";
		this.m_Password.PasswordChar = ((char)(resources.GetObject("m_Password.PasswordChar")));
		this.m_Password.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_Password.RightToLeft")));
		this.m_Password.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_Password.ScrollBars")));
		this.m_Password.Size = ((System.Drawing.Size)(resources.GetObject("m_Password.Size")));
		this.m_Password.TabIndex = ((int)(resources.GetObject("m_Password.TabIndex")));
		this.m_Password.Text = resources.GetString("m_Password.Text");
		this.m_Password.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_Password.TextAlign")));
		this.m_Password.Visible = ((bool)(resources.GetObject("m_Password.Visible")));
		this.m_Password.WordWrap = ((bool)(resources.GetObject("m_Password.WordWrap")));
		this.m_Password.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_Password_KeyUp);
		// 
		// BackupFilePasswordControl
		// 
		this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
		this.AccessibleName = resources.GetString("$this.AccessibleName");
		this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
		this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
		this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
		this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
		this.Controls.Add(this.m_PasswordGroup);
		this.Controls.Add(this.m_Grid);
		this.Controls.Add(this.barDockControlLeft);
		this.Controls.Add(this.barDockControlRight);
		this.Controls.Add(this.barDockControlBottom);
		this.Controls.Add(this.barDockControlTop);
		this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
		this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
		this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
		this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
		this.Name = "BackupFilePasswordControl";
		this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
		this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
		this.m_PasswordGroup.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion
}
