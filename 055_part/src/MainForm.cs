/*
 * Shows a process's memory regions as stripes in a viewer, with a legend panel beside it in a
 * split container. The constructor registers the form with _app as IMemoryRegionView and adds
 * _config as a child. A mapper can then hand regions back through DisplayMemoryRegions, which
 * fills _config and binds the viewer to it. The File menu's map item looks up IProcessMapper
 * through _app, attaches, then maps. The viewer's tooltip callback formats the details of the
 * selected region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

[Provider]
[PermitService(typeof(IEngineHost))]
[PermitService(typeof(IProcessMapper))]
public partial class MainForm : System.Windows.Forms.Form, IMemoryRegionView
{
    [RouterName]
    private ChildHost _app = new ChildHost("ZalriLio.Memory");
    /// <summary>
    /// The same instance is reused for every mapping, so each DisplayMemoryRegions call replaces
    /// its Stripes instead of creating a new source.
    /// </summary>
    private StripeMapView _config = new StripeMapView();

    private DevExpress.XtraBars.BarManager _barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.Docking.DockManager _dockManager;
    private DevExpress.XtraBars.Bar _menu;
    private DevExpress.XtraBars.BarAndDockingController _controller;
    private DevExpress.XtraBars.Bar _statusBar;
    private DevExpress.XtraBars.Bar _statusBlock;
    private DevExpress.XtraBars.BarSubItem _fileMenu;
    private DevExpress.XtraBars.BarButtonItem _openFileItem;
    private DevExpress.XtraBars.BarStaticItem _status;
    private DevExpress.XtraBars.BarButtonItem _mapMemoryItem;
    private System.ComponentModel.IContainer components;
    private StripeViewer _memorySectionControl;
    private DevExpress.XtraBars.BarEditItem _memoryInfoPaste;
    private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit _memoryInfoPasteEdit;
    private DevExpress.XtraBars.BarEditItem _memoryInfo;
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox _memoryInfoEdit;
    private DevExpress.XtraBars.BarSubItem _optionsMenu;
    private DevExpress.XtraBars.BarButtonItem _selectMappingItem;
    private LegendControl _packetEditor;
    private DevExpress.XtraEditors.SplitContainerControl _splitContainer1;

    /// <summary>
    /// InitializeComponent must run first because it creates _memorySectionControl and _memoryInfo,
    /// and the handler registrations below would throw NullReferenceException on the still-null
    /// fields.
    /// </summary>
    public MainForm() {
        this.InitializeComponent();
        // This registration lets a caller holding _app, such as MemoryMapper.MapMemory, find this
        // form and push regions to it.
        _app.AddService(typeof(IMemoryRegionView), this);
        _app.AddChild(_config);
        _memorySectionControl.AddStripeToolTip(new ItemEventHandler(this.OnReadMemory));
        base.VisibleChanged += new EventHandler(Form1_VisibleChanged);
        // The combo's items are rebuilt each time its editor is about to open, so the list
        // reflects the state at that moment.
        _memoryInfo.ShowingEditor += new DevExpress.XtraBars.ItemCancelEventHandler(_memoryInfo_ShowingEditor);
        _memoryInfo.EditValueChanged += new EventHandler(_memoryInfo_EditValueChanged);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if ((components != null))
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
        this._barManager = new DevExpress.XtraBars.BarManager();
        this._menu = new DevExpress.XtraBars.Bar();
        this._fileMenu = new DevExpress.XtraBars.BarSubItem();
        this._mapMemoryItem = new DevExpress.XtraBars.BarButtonItem();
        this._openFileItem = new DevExpress.XtraBars.BarButtonItem();
        this._optionsMenu = new DevExpress.XtraBars.BarSubItem();
        this._selectMappingItem = new DevExpress.XtraBars.BarButtonItem();
        this._statusBar = new DevExpress.XtraBars.Bar();
        this._status = new DevExpress.XtraBars.BarStaticItem();
        this._statusBlock = new DevExpress.XtraBars.Bar();
        this._memoryInfo = new DevExpress.XtraBars.BarEditItem();
        this._memoryInfoEdit = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
        this._controller = new DevExpress.XtraBars.BarAndDockingController(this.components);
        this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        this._dockManager = new DevExpress.XtraBars.Docking.DockManager();
        this._memoryInfoPaste = new DevExpress.XtraBars.BarEditItem();
        this._memoryInfoPasteEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
        this._memorySectionControl = new StripeViewer();
        this._splitContainer1 = new DevExpress.XtraEditors.SplitContainerControl();
        this._packetEditor = new LegendControl();
        ((System.ComponentModel.ISupportInitialize)(this._barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._memoryInfoEdit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._controller)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._dockManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._memoryInfoPasteEdit)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._splitContainer1)).BeginInit();
        this._splitContainer1.SuspendLayout();
        this.SuspendLayout();
        // 
        // _barManager
        // 
        this._barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
        this._menu,
        this._statusBar,
        this._statusBlock});
        this._barManager.Controller = this._controller;
        this._barManager.DockControls.Add(this.barDockControlTop);
        this._barManager.DockControls.Add(this.barDockControlBottom);
        this._barManager.DockControls.Add(this.barDockControlLeft);
        this._barManager.DockControls.Add(this.barDockControlRight);
        this._barManager.DockManager = this._dockManager;
        this._barManager.Form = this;
        this._barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
        this._fileMenu,
        this._openFileItem,
        this._status,
        this._mapMemoryItem,
        this._memoryInfoPaste,
        this._memoryInfo,
        this._optionsMenu,
        this._selectMappingItem});
        this._barManager.MainMenu = this._menu;
        this._barManager.MaxItemId = 10;
        this._barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
        this._memoryInfoPasteEdit,
        this._memoryInfoEdit});
        this._barManager.StatusBar = this._statusBar;
        // 
        // _menu
        // 
        this._menu.BarName = "Main menu";
        this._menu.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
        this._menu.DockCol = 0;
        this._menu.DockRow = 1;
        this._menu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this._menu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this._fileMenu),
        new DevExpress.XtraBars.LinkPersistInfo(this._optionsMenu)});
        this._menu.OptionsBar.AllowQuickCustomization = false;
        this._menu.OptionsBar.DisableClose = true;
        this._menu.OptionsBar.DisableCustomization = true;
        this._menu.OptionsBar.DrawDragBorder = false;
        this._menu.OptionsBar.MultiLine = true;
        this._menu.OptionsBar.UseWholeRow = true;
        this._menu.Text = "Main menu";
        // 
        // _fileMenu
        // 
        this._fileMenu.Caption = "&File";
        this._fileMenu.Id = 0;
        this._fileMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this._mapMemoryItem),
        new DevExpress.XtraBars.LinkPersistInfo(this._openFileItem, true)});
        this._fileMenu.Name = "_fileMenu";
        // 
        // _mapMemoryItem
        // 
        this._mapMemoryItem.Caption = "&Select process and map memory";
        this._mapMemoryItem.Id = 3;
        this._mapMemoryItem.Name = "_mapMemoryItem";
        this._mapMemoryItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
        this._mapMemoryItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MapMemoryClicked);
        // 
        // _openFileItem
        // 
        this._openFileItem.Caption = "O&pen snapshot";
        this._openFileItem.Id = 1;
        this._openFileItem.Name = "_openFileItem";
        this._openFileItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OpenFile);
        // 
        // _optionsMenu
        // 
        this._optionsMenu.Caption = "&Settings";
        this._optionsMenu.Id = 6;
        this._optionsMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this._selectMappingItem)});
        this._optionsMenu.Name = "_optionsMenu";
        // 
        // _selectMappingItem
        // 
        this._selectMappingItem.Caption = "&Memory mapping";
        this._selectMappingItem.Id = 9;
        this._selectMappingItem.Name = "_selectMappingItem";
        this._selectMappingItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SelectMappingOptions);
        // 
        // _statusBar
        // 
        this._statusBar.BarName = "Status bar";
        this._statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
        this._statusBar.DockCol = 0;
        this._statusBar.DockRow = 1;
        this._statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
        this._statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this._status)});
        this._statusBar.OptionsBar.AllowQuickCustomization = false;
        this._statusBar.OptionsBar.DisableClose = true;
        this._statusBar.OptionsBar.DisableCustomization = true;
        this._statusBar.OptionsBar.DrawDragBorder = false;
        this._statusBar.OptionsBar.UseWholeRow = true;
        this._statusBar.Text = "Status bar";
        // 
        // _status
        // 
        this._status.Border = DevExpress.XtraEditors.Controls.BorderStyles.Default;
        this._status.Caption = "Not Attatched";
        this._status.Id = 2;
        this._status.Name = "_status";
        this._status.TextAlignment = System.Drawing.StringAlignment.Near;
        // 
        // _statusBlock
        // 
        this._statusBlock.BarName = "Status buttons";
        this._statusBlock.DockCol = 0;
        this._statusBlock.DockRow = 2;
        this._statusBlock.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this._statusBlock.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
        new DevExpress.XtraBars.LinkPersistInfo(this._memoryInfo)});
        this._statusBlock.OptionsBar.AllowQuickCustomization = false;
        this._statusBlock.OptionsBar.DisableClose = true;
        this._statusBlock.OptionsBar.DisableCustomization = true;
        this._statusBlock.OptionsBar.DrawDragBorder = false;
        this._statusBlock.Text = "Status buttons";
        // 
        // _memoryInfo
        // 
        this._memoryInfo.Edit = this._memoryInfoEdit;
        this._memoryInfo.Id = 5;
        this._memoryInfo.Name = "_memoryInfo";
        this._memoryInfo.Width = 200;
        this._memoryInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this._memoryInfo_Click);
        // 
        // _memoryInfoEdit
        // 
        this._memoryInfoEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this._memoryInfoEdit.Items.AddRange(new object[] {
        new DevExpress.XtraEditors.Controls.ImageComboBoxItem(
            "None",
            0,
            -1)});
        this._memoryInfoEdit.Name = "_memoryInfoEdit";
        this._memoryInfoEdit.PopupSizeable = true;
        this._memoryInfoEdit.Sorted = true;
        // 
        // _controller
        // 
        this._controller.LookAndFeel.UseDefaultLookAndFeel = false;
        // 
        // _dockManager
        // 
        this._dockManager.Controller = this._controller;
        this._dockManager.Form = this;
        this._dockManager.TopZIndexControls.AddRange(new string[] {
        "DevExpress.XtraBars.BarDockControl",
        "DevExpress.XtraBars.StandaloneBarDockControl"});
        // 
        // _memoryInfoPaste
        // 
        this._memoryInfoPaste.Caption = "Found at ";
        this._memoryInfoPaste.Edit = this._memoryInfoPasteEdit;
        this._memoryInfoPaste.Id = 4;
        this._memoryInfoPaste.Name = "_memoryInfoPaste";
        // 
        // _memoryInfoPasteEdit
        // 
        this._memoryInfoPasteEdit.AutoHeight = false;
        this._memoryInfoPasteEdit.Name = "_memoryInfoPasteEdit";
        // 
        // _memorySectionControl
        // 
        this._memorySectionControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this._memorySectionControl.Location = new System.Drawing.Point(0, 0);
        this._memorySectionControl.Name = "_memorySectionControl";
        this._memorySectionControl.Size = new System.Drawing.Size(283, 375);
        this._memorySectionControl.TabIndex = 4;
        // 
        // _splitContainer1
        // 
        this._splitContainer1.Appearance.BackColor = System.Drawing.SystemColors.Control;
        this._splitContainer1.Appearance.Options.UseBackColor = true;
        this._splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this._splitContainer1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
        this._splitContainer1.Location = new System.Drawing.Point(0, 46);
        this._splitContainer1.Name = "_splitContainer1";
        this._splitContainer1.Panel1.Controls.Add(this._memorySectionControl);
        this._splitContainer1.Panel1.Text = "Panel1";
        this._splitContainer1.Panel2.Controls.Add(this._packetEditor);
        this._splitContainer1.Panel2.Text = "Panel2";
        this._splitContainer1.Size = new System.Drawing.Size(504, 383);
        this._splitContainer1.SplitterPosition = 209;
        this._splitContainer1.TabIndex = 5;
        this._splitContainer1.Text = "splitContainerControl1";
        // 
        // _packetEditor
        // 
        this._packetEditor.Dock = System.Windows.Forms.DockStyle.Fill;
        this._packetEditor.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this._packetEditor.Location = new System.Drawing.Point(0, 0);
        this._packetEditor.Name = "_packetEditor";
        this._packetEditor.Size = new System.Drawing.Size(201, 375);
        this._packetEditor.TabIndex = 0;
        // 
        // MainForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.BackColor = System.Drawing.Color.Aqua;
        this.ClientSize = new System.Drawing.Size(504, 446);
        this.Controls.Add(this._splitContainer1);
        this.Controls.Add(this.barDockControlLeft);
        this.Controls.Add(this.barDockControlRight);
        this.Controls.Add(this.barDockControlBottom);
        this.Controls.Add(this.barDockControlTop);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "Form1";
        this.Text = "ZalriLio Memory Tool";
        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        ((System.ComponentModel.ISupportInitialize)(this._barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._memoryInfoEdit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._controller)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._dockManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._memoryInfoPasteEdit)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._splitContainer1)).EndInit();
        this._splitContainer1.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    /// <summary>
    /// Mapping runs only after a successful attach; if SelectProcessAndAttach returns false,
    /// nothing is mapped and the user gets a message box instead.
    /// </summary>
    private void MapMemoryClicked(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
        IProcessMapper mapper = _app.GetService(typeof(IProcessMapper)) as IProcessMapper;
        if (mapper.SelectProcessAndAttach()) {
            mapper.MapMemory();
        } else {
            System.Windows.Forms.MessageBox.Show(MessageFormatter.Format(MessageFormatter.Format("Could not attach to the requested process, or the mapping options are incorrect")));
        }
    }

    /// <summary>
    /// The Open snapshot item closes this form rather than loading anything.
    /// </summary>
    private void OpenFile(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
    {
        this.Close();
    }

    #region IMemoryRegionView Members

    /// <summary>
    /// Assigning Stripes and then calling SetStripeSource rebinds the viewer, so a second mapping
    /// replaces the first one's display.
    /// </summary>
    public void DisplayMemoryRegions(MemoryRegionCollection regions) {
        _config.Stripes = regions;
        _memorySectionControl.SetStripeSource(_config);
    }

    #endregion

    /// <summary>
    /// Returns early when no stripe is selected. Otherwise it casts the selection to
    /// MemoryRegionInfo and writes a multi-line note, formatting addresses as eight hex digits; for
    /// example, a base of 4194304 shows as 0x00400000 and an Extent of 10240 shows as 10 KB.
    /// </summary>
    private void OnReadMemory(object sender, StripeStateEventArgs args) {
        if (args.GetSelectedObject() == null)
            return;

        MemoryRegionInfo region = (MemoryRegionInfo)args.GetSelectedObject();
        // The \\ in the format prints one backslash between type and subtype. Slots 5 and 7 add a
        // line break only when the name or description is non-empty, so empty ones leave no blank
        // line. Each true attribute adds its own line, and Reserved appears only when all three
        // are false.
        args.Note(string.Format(
            "Region Start: 0x{0:X8}\r\n" +
            "Region End: 0x{1:X8}\r\n" +
            "Size (KB): {2:N0}\r\n" +
            "Content Type: {3}\\{4}\r\n" +
            "{5}" +
            "{6}" +
            "{7}" +
            "{8}" +
            "{9}" +
            "{10}" +
            "{11}" +
            "{12}",
            region.BaseAddress,
            region.EndAddress,
            region.Extent / 1024,
            region.ContentType,
            region.ContentSubType,
            region.DisplayName.Length > 0 ? "\r\n" : string.Empty,
            region.DisplayName,
            region.Description.Length > 0 ? "\r\n" : string.Empty,
            region.Description,
            region.IsReadable ? MessageFormatter.Format(MessageFormatter.Format("\r\nAttributes: Readable")) : "",
            region.IsWriteable ? MessageFormatter.Format(MessageFormatter.Format("\r\nAttributes: Writeable")) : "",
            region.IsExecutable ? MessageFormatter.Format(MessageFormatter.Format("\r\nAttributes: Executable")) : "",
            (!region.IsWriteable && !region.IsReadable && !region.IsExecutable) ? "\r\nAttributes: Reserved" : ""));
        args.Flagged(true);
    }

    /// <summary>
    /// Clearing removes the designer's None item as well, leaving a single placeholder entry.
    /// Refresh makes the bar item redraw with the new list.
    /// </summary>
    private void AddMemoryInfoOption() {
        _memoryInfoEdit.Items.Clear();
        _memoryInfoEdit.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(MessageFormatter.Format(MessageFormatter.Format("No information found"))));
        _memoryInfo.Refresh();
    }

    private void _memoryInfo_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
    }

    /// <summary>
    /// VisibleChanged fires on both show and hide, so the combo is reset each time.
    /// </summary>
    private void Form1_VisibleChanged(object sender, EventArgs e) {
        AddMemoryInfoOption();
    }

    void _memoryInfo_ShowingEditor(object sender, DevExpress.XtraBars.ItemCancelEventArgs e) {
        UpdateMemoryInfoOptions();
    }

    /// <summary>
    /// The Settings, Memory mapping item opens AboutForm modally, and the using block disposes the
    /// dialog once it closes.
    /// </summary>
    private void SelectMappingOptions(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
        using (AboutForm options = new AboutForm()) {
            options.ShowDialog(this);
        }
    }
}
