/*
 * A user control that shows each ScriptFolderItem of a ScriptFolderBinding as a grid row with its
 * ObjectDescription, an editable DirectorySet check box and an editable Directory name. The
 * DirectorySet column header carries a three-state check box that the control draws itself.
 * CustomDrawColumnHeader paints it from CalcChecked and stores its bounds in checkBoxRect,
 * MouseDown hit-tests that rectangle to check or clear every row, and MouseMove keeps
 * mousePosition current for the hover look. folderCount, the number of rows with DirectorySet
 * true, is the shared state behind the header. The constructor sets it, each item's Updated event
 * recounts it and checkAll overwrites it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Drawing;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Controls.InteractiveHelp;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class ScriptFolderStructure : UserControl
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, because it creates m_TypeView, m_TypeGrid and
        /// m_Folders, which every later line uses.
        /// </summary>
        public ScriptFolderStructure()
        {
            InitializeComponent();

            m_TypeView.KeyDown += new KeyEventHandler(m_TypeView_KeyDown);

            // setup the help link
            m_FolderStructureHelp.HelpText =
                ApplicationConfiguration.Help.HelpText_OptionsForm_FolderStructure;
            m_TypeView.CustomDrawColumnHeader +=
                new ColumnHeaderCustomDrawEventHandler(m_TypeView_CustomDrawColumnHeader);
            m_TypeView.MouseDown += new MouseEventHandler(m_TypeView_MouseDown);
            // MouseMove only keeps the hover position current for drawing.
            m_TypeView.MouseMove += new MouseEventHandler(m_TypeView_MouseMove);

            // Need to keep track of the checkboxes in the column header
            foreach (ScriptFolderItem folder in m_Folders)
            {
                // Counts the rows already set so that the first header paint shows the right
                // state. numFolders is readonly, so this loop fixes the total that the header
                // compares against.
                folderCount += folder.DirectorySet ? 1 : 0;
                // Each item's Updated event runs Folder_Updated, which recounts folderCount and
                // repaints the header.
                folder.Updated += new EventHandler(Folder_Updated);
                numFolders++;
            }
            // This check edit is used only to paint the header box. DrawCheckBox sets AllowGrayed
            // on it, and keeping it separate leaves the cell editor m_RepositoryItemCheckEdit
            // untouched by that.
            m_CheckEdit = m_TypeGrid.RepositoryItems.Add("CheckEdit") as RepositoryItemCheckEdit;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Stays between 0 and numFolders, and CalcChecked compares it with numFolders to choose
        /// the header state.
        /// </summary>
        private int folderCount;           // number of folders checked
        private readonly int numFolders;            // number of folders
        /// <summary>
        /// Empty until the header is first painted, so clicks made before then never count as
        /// hitting the box.
        /// </summary>
        private Rectangle checkBoxRect = Rectangle.Empty;
                                            // location of column header checkbox
        private Point mousePosition = new Point(0, 0);
                                            // last known location of mouse in control
        private readonly RepositoryItemCheckEdit m_CheckEdit;
        private IContainer components = null;
        private GridControl m_TypeGrid;
        private GridView m_TypeView;
        private GridColumn m_ObjectTypeColumn;
        private GridColumn m_SubFolderColumn;
        private GridColumn m_SubFolderNameColumn;
        private RepositoryItemCheckEdit m_RepositoryItemCheckEdit;
        private RepositoryItemTextEdit m_FolderNameEditor;
        private ScriptFolderBinding m_Folders;
        private InteractiveHelpAnchor m_FolderStructureHelp;
        private Label m_StructureLabel;
        private FlowLayoutPanel m_FlowLayoutScriptFolderSructure;

        /// <summary>
        /// The database info to use as the underlying data for this UserControl
        /// </summary>
        [ReadOnly(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ScriptDatabaseInformation DBInfo
        {
            // Passes straight through to the binding, so the grid rows follow whatever database
            // info the binding holds.
            get { return m_Folders.DBInfo; }
            set { m_Folders.DBInfo = value; }
        }

        /// <summary>
        /// Returns the same binding instance the grid is bound to, so a caller sees edits made in
        /// the grid.
        /// </summary>
        internal ScriptFolderBinding GetFolderBinding()
        {
            return m_Folders;
        }
        #endregion Fields

        #region Methods
        /// <summary>
        /// Hands info to the binding's RestoreTo, then refreshes the view so the grid repaints from
        /// the binding's current values.
        /// </summary>
        internal void RestoreFrom(ScriptDatabaseInformation info)
        {
            m_Folders.RestoreTo(info);
            m_TypeView.RefreshData();
        }

        /// <summary>
        /// Tests a one-pixel rectangle at position against the bounds stored by the last header
        /// paint. With checkBoxRect at (30,4,13,13), a click at (35,10) hits, while one at (44,10)
        /// misses, because the right edge at 43 is exclusive.
        /// </summary>
        private bool checkBoxClicked(Point position)
        {
            return !checkBoxRect.IsEmpty
                && checkBoxRect.IntersectsWith(new Rectangle(position.X, position.Y, 1, 1));
        }

        /// <summary>
        /// Sets folderCount directly instead of recounting. If a DirectorySet assignment raises
        /// Updated, Folder_Updated recounts to the same value.
        /// </summary>
        private void checkAll(bool check)
        {
            folderCount = check ? numFolders : 0;
            foreach (ScriptFolderItem folder in m_Folders)
            {
                folder.DirectorySet = check;
            }
        }

        private void m_TypeView_MouseDown(Object sender, System.Windows.Forms.MouseEventArgs e_)
        {
            //need to simulate a DevEx MouseEventArgs, marking Handled if action was taken,
            //such that we avoid acting twice if the DevEx control is also acted on
            DevExpress.Utils.DXMouseEventArgs ea = DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(e_);
            if (ea.Handled)
                return;

            // Only the DirectorySet column header is handled here, and the match is on the Name
            // set in InitializeComponent.
            GridHitInfo hitInfo = m_TypeView.CalcHitInfo(e_.X, e_.Y);
            if (hitInfo.InColumn && hitInfo.Column.Name == "m_SubFolderColumn")
            {
                mousePosition = new Point(e_.X, e_.Y);
                // Only a left click inside the stored box toggles the rows; any other click on
                // that header just records the mouse position for the hover repaint.
                if (e_.Button == MouseButtons.Left && checkBoxClicked(mousePosition))
                {
                    // This check is needed for the mixed value condition. MessageBox are executed
                    // when the mouse is still down.
                    CheckState checkedState = CalcChecked();
                    // A Checked or mixed header clears every row, and an Unchecked header checks
                    // every row. A click on a mixed header therefore always ends with all rows
                    // clear.
                    if (checkedState == CheckState.Checked
                        || checkedState == CheckState.Indeterminate)
                    {
                        checkAll(false); // need to clear all checkboxes
                    }
                    else
                    {
                        checkAll(true); // need to check all checkboxes
                    }

                    // Update the selected cells
                    ea.Handled = true;
                    // The selected rows are invalidated so their cells redraw with the new values
                    // right away.
                    if (m_TypeView.SelectedRowsCount > 0)
                    {
                        int[] rows = m_TypeView.GetSelectedRows();
                        foreach (int rh in rows)
                        {
                            m_TypeView.InvalidateRow(rh);
                        }
                    }
                }
                // The header is repainted so its hover look follows the mouse.
                m_TypeView.InvalidateColumnHeader(hitInfo.Column);
            }
        }

        /// <summary>
        /// Records the position only over the DirectorySet header and repaints it, so DrawCheckBox
        /// can decide whether the box is drawn hovered.
        /// </summary>
        private void m_TypeView_MouseMove(Object sender, System.Windows.Forms.MouseEventArgs e_)
        {
            GridHitInfo hitInfo = m_TypeView.CalcHitInfo(e_.X, e_.Y);
            if (hitInfo.InColumn && hitInfo.Column.Name == "m_SubFolderColumn")
            {
                mousePosition = new Point(e_.X, e_.Y);
                m_TypeView.InvalidateColumnHeader(hitInfo.Column);
            }
        }


        /// <summary>
        /// Recounts from scratch rather than adding or subtracting one, so the count is right
        /// however many items changed. With 5 rows and 3 set, unchecking one cell gives folderCount
        /// 2, and the header draws Indeterminate.
        /// </summary>
        private void Folder_Updated(Object sender, EventArgs e)
        {
            if (sender is ScriptFolderItem)
            {
                folderCount = 0;
                foreach (ScriptFolderItem folder in m_Folders)
                {
                    folderCount += folder.DirectorySet ? 1 : 0;
                }
                m_TypeView.InvalidateColumnHeader(m_SubFolderColumn);
            }
        }

        /// <summary>
        /// With numFolders 4, folderCount 4 gives Checked, 1 to 3 gives Indeterminate and 0 gives
        /// Unchecked. With no rows both counts are 0, so the first branch gives Checked.
        /// </summary>
        private CheckState CalcChecked()
        {
            CheckState result;
            if (folderCount == numFolders)
            {
                result = CheckState.Checked;
            }
            else if (folderCount > 0)
            {
                result = CheckState.Indeterminate;
            }
            else
            {
                result = CheckState.Unchecked;
            }
            return result;
        }

        /// <summary>
        /// The handler paints the default header first and then overlays the box. The out argument
        /// refreshes checkBoxRect on every paint, so hit-testing follows the header's current
        /// bounds, and Handled stops the grid from painting the header again over the box.
        /// </summary>
        private void m_TypeView_CustomDrawColumnHeader(Object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column.Name == "m_SubFolderColumn")
            {
                // Draw the column header in the standard way
                e.Painter.DrawObject(e.Info);
                // Draw the check-box suitably aligned with the column caption	
                CheckState checkState = CalcChecked();
                DrawCheckBox(
                    e.Graphics,
                    m_CheckEdit,
                    new Rectangle(
                                e.Bounds.X + 2, // allow two pixel of space for the grid border
                                e.Bounds.Y,
                                e.Bounds.Width - 2,
                                e.Bounds.Height),
                    checkState,
                    out checkBoxRect);
                // Hover cell we don’t want the cell to be focused
                e.Handled = true;
            }
        }

        //taken from GridViewCustomDrawHelper example project files regarding headers with checkboxes
        protected void DrawCheckBox(
            Graphics g,
            RepositoryItemCheckEdit edit, // Assign the CheckBox style
            Rectangle r, // Checkbox bounds
            CheckState checkState, // Checked state
            out Rectangle resultCheckBoxBounds)
        // This parameter will contain the calculated checkbox bounds.
        {
            // With no edit the bounds come back empty, and checkBoxClicked treats an empty
            // rectangle as no box.
            if (edit == null)
            {
                resultCheckBoxBounds = new Rectangle();
                return;
            }

            // Creates the check box view info. 
            edit.AllowGrayed = true;
            // Both casts can yield null, and in that case the else branch returns empty bounds.
            CheckEditViewInfo info = edit.CreateViewInfo() as CheckEditViewInfo;

            // Creates the painter. It will contain all painting methods.
            CheckEditPainter painter = edit.CreatePainter() as CheckEditPainter;
            // The box is centred in r. For a header at (100,0,65,20), r is (102,0,63,20); a 13 by
            // 13 best fit gives checkRect (102+25, 0+3, 13, 13) = (127,3,13,13), where integer
            // division drops the half pixel. The painter gets the whole of r, but checkRect is
            // what is returned for hit-testing.
            if ((info != null) && (painter != null))
            {
                // In order to get the check box bounds, we should specify its state and calculate its bounds
                Size checkSize = info.CalcBestFit(g);
                // Calculates the check box bounds
                Rectangle checkRect = new Rectangle(
                    (r.Width - checkSize.Width) / 2 + r.X,
                    (r.Height - checkSize.Height) / 2 + r.Y,
                    checkSize.Width,
                    checkSize.Height);

                // We should set the mouse location, otherwise the check box can be drawn in the "mouse hover" state
                Rectangle mouseRect = new Rectangle(mousePosition, new Size(1, 1));
                // The mouse position is passed only when it lies over the box, so the hover look
                // appears only while the pointer is on it.
                if (mouseRect.IntersectsWith(checkRect))
                {
                    // Set the mouse coordinates
                    info.MousePosition = mousePosition;
                }

                // Setting the CheckStyle to CheckStyles.Undefined leads to drawing depending on the CheckState property.
                info.CheckInfo.CheckStyle = CheckStyles.Undefined;
                info.CheckInfo.CheckState = checkState;
                // EditValue is kept in step with CheckState, so the painter sees one consistent
                // state, including the grayed one.
                info.EditValue = edit.GetValueByState(checkState);
                // The last thing to do is calculating the view info
                info.Bounds = r;
                // CalcViewInfo has to come after Bounds and the state settings, because it lays
                // the box out from them.
                info.CalcViewInfo(g);

                // Now you can do all painting operations

                // Create the graphics info arguments
                ControlGraphicsInfoArgs args = new ControlGraphicsInfoArgs(info, new GraphicsCache(g), r);

                // Call the DrawObject method that actually paints the check box
                painter.Draw(args);

                // Finally, don’t forget to release the graphics cache
                args.Cache.Dispose();

                resultCheckBoxBounds = checkRect;
            }
            else
            {
                resultCheckBoxBounds = new Rectangle();
            }
        }

        /// <summary>
        /// When a cell is being edited and Right is pressed while text is selected, the selection
        /// collapses to its end and the key is marked handled. SelectionStart 2 with length 3
        /// leaves the caret at 5. With no selection, or with an editor that is not a TextEdit, the
        /// key passes on unchanged.
        /// </summary>
        private void m_TypeView_KeyDown(Object sender, KeyEventArgs e)
        {
            if (m_TypeView.IsEditing && (e.KeyData & Keys.KeyCode) == Keys.Right)
            {
                // When the arrow key is pressed in edit mode, the base editor handles 
                // the event to move the cursor and this corrupts the edit box.
                // This code catches the Right arrow key and handles the event 
                // before it gets to the underlying editor.
                BaseEdit editor = m_TypeView.ActiveEditor;
                TextEdit txtEditor = editor as TextEdit;
                if (txtEditor != null && txtEditor.SelectionStart >= 0
                    && txtEditor.SelectionLength > 0)
                {
                    txtEditor.SelectionStart = txtEditor.SelectionStart + txtEditor.SelectionLength;
                    txtEditor.SelectionLength = 0;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Wired to the cell editor's CheckStateChanged in InitializeComponent, so sender is the
        /// in-place check editor. It writes the editor's state to the item of the first selected
        /// row, commits that row and repaints it.
        /// </summary>
        private void m_TypeView_SelectedRowChanged(Object sender, EventArgs e)
        {
            int[] rows = m_TypeView.GetSelectedRows();
            int rh = rows[0]; //only one should be selected - the one to visit next
            CheckEdit boxPointer = (CheckEdit)sender;

            ScriptFolderItem si = (ScriptFolderItem)m_TypeView.GetRow(rh);
            si.DirectorySet = boxPointer.Checked;
            m_TypeView.UpdateCurrentRow();
            m_TypeView.InvalidateRow(rh);
        }

        #endregion Methods

        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid bound to m_Folders with three columns mapped by FieldName to
        /// ObjectDescription, DirectorySet and Directory. The handlers above compare against the
        /// Name "m_SubFolderColumn" set here, so renaming it would stop the header check box from
        /// drawing or responding.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptFolderStructure));
            m_FlowLayoutScriptFolderSructure = new FlowLayoutPanel();
            m_StructureLabel = new Label();
            m_FolderStructureHelp = new InteractiveHelpAnchor();
            m_TypeGrid = new GridControl();
            m_Folders = new ScriptFolderBinding();
            m_TypeView = new SafeGridView();
            m_ObjectTypeColumn = new GridColumn();
            m_SubFolderColumn = new GridColumn();
            m_RepositoryItemCheckEdit = new RepositoryItemCheckEdit();
            m_SubFolderNameColumn = new GridColumn();
            m_FolderNameEditor = new RepositoryItemTextEdit();
            PanelControl m_TopButtonPanel = new PanelControl();
            PanelControl m_TablePanel = new PanelControl();
            ((ISupportInitialize)(m_TopButtonPanel)).BeginInit();
            m_TopButtonPanel.SuspendLayout();
            m_FlowLayoutScriptFolderSructure.SuspendLayout();
            ((ISupportInitialize)(m_TablePanel)).BeginInit();
            m_TablePanel.SuspendLayout();
            ((ISupportInitialize)(m_TypeGrid)).BeginInit();
            ((ISupportInitialize)(m_TypeView)).BeginInit();
            ((ISupportInitialize)(m_RepositoryItemCheckEdit)).BeginInit();
            ((ISupportInitialize)(m_FolderNameEditor)).BeginInit();
            SuspendLayout();
            //
            // m_TopButtonPanel
            //
            m_TopButtonPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            m_TopButtonPanel.Controls.Add(this.m_FlowLayoutScriptFolderSructure);
            resources.ApplyResources(m_TopButtonPanel, "m_TopButtonPanel");
            m_TopButtonPanel.Name = "m_TopButtonPanel";
            //
            // m_FlowLayoutScriptFolderSructure
            //
            resources.ApplyResources(m_FlowLayoutScriptFolderSructure, "m_FlowLayoutScriptFolderSructure");
            m_FlowLayoutScriptFolderSructure.Controls.Add(this.m_StructureLabel);
            m_FlowLayoutScriptFolderSructure.Controls.Add(this.m_FolderStructureHelp);
            m_FlowLayoutScriptFolderSructure.Name = "m_FlowLayoutScriptFolderSructure";
            //
            // m_StructureLabel
            //
            resources.ApplyResources(m_StructureLabel, "m_StructureLabel");
            m_StructureLabel.Name = "m_StructureLabel";
            //
            // m_FolderStructureHelp
            //
            resources.ApplyResources(m_FolderStructureHelp, "m_FolderStructureHelp");
            m_FolderStructureHelp.Cursor = Cursors.Hand;
            m_FolderStructureHelp.MaximumSize = new System.Drawing.Size(16, 16);
            m_FolderStructureHelp.MinimumSize = new System.Drawing.Size(16, 16);
            m_FolderStructureHelp.Name = "m_FolderStructureHelp";
            //
            // m_TablePanel
            //
            m_TablePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            m_TablePanel.Controls.Add(this.m_TypeGrid);
            resources.ApplyResources(m_TablePanel, "m_TablePanel");
            m_TablePanel.Name = "m_TablePanel";
            //
            // m_TypeGrid
            //
            m_TypeGrid.CausesValidation = false;
            m_TypeGrid.DataSource = this.m_Folders;
            resources.ApplyResources(m_TypeGrid, "m_TypeGrid");
            // 
            // m_TypeGrid.EmbeddedNavigator
            // 
            m_TypeGrid.EmbeddedNavigator.Name = "";
            m_TypeGrid.MainView = m_TypeView;
            m_TypeGrid.Name = "m_TypeGrid";
            m_TypeGrid.RepositoryItems.AddRange(new RepositoryItem[] {
																		 this.m_FolderNameEditor,
																		 this.m_RepositoryItemCheckEdit});
            m_TypeGrid.ViewCollection.AddRange(new BaseView[] {
																  m_TypeView});
            //
            // View
            //
            m_TypeView.Appearance.HorzLine.BackColor = SystemColors.ControlLight;
            m_TypeView.Appearance.HorzLine.Options.UseBackColor = true;
            m_TypeView.Appearance.VertLine.BackColor = SystemColors.ControlLight;
            m_TypeView.Appearance.VertLine.Options.UseBackColor = true;
            m_TypeView.Columns.AddRange(new [] {
                                                  m_ObjectTypeColumn,
                                                  m_SubFolderColumn,
                                                  m_SubFolderNameColumn});
            m_TypeView.GridControl = m_TypeGrid;
            m_TypeView.Name = "m_TypeView";
            m_TypeView.OptionsBehavior.AllowIncrementalSearch = true;
            m_TypeView.OptionsBehavior.AutoPopulateColumns = false;
            m_TypeView.OptionsBehavior.ImmediateUpdateRowPosition = false;
            m_TypeView.OptionsCustomization.AllowColumnMoving = false;
            m_TypeView.OptionsCustomization.AllowColumnResizing = false;
            m_TypeView.OptionsCustomization.AllowFilter = false;
            m_TypeView.OptionsCustomization.AllowGroup = false;
            m_TypeView.OptionsDetail.EnableMasterViewMode = false;
            m_TypeView.OptionsDetail.ShowDetailTabs = false;
            m_TypeView.OptionsFilter.AllowFilterEditor = false;
            m_TypeView.OptionsLayout.StoreDataSettings = false;
            m_TypeView.OptionsLayout.StoreVisualOptions = false;
            m_TypeView.OptionsMenu.EnableColumnMenu = false;
            m_TypeView.OptionsMenu.EnableFooterMenu = false;
            m_TypeView.OptionsMenu.EnableGroupPanelMenu = false;
            m_TypeView.OptionsNavigation.UseTabKey = false;
            m_TypeView.OptionsSelection.EnableAppearanceFocusedCell = false;
            m_TypeView.OptionsSelection.UseIndicatorForSelection = false;
            m_TypeView.OptionsView.ShowGroupPanel = false;
            m_TypeView.OptionsView.ShowIndicator = false;
            //
            // Type
            //
            resources.ApplyResources(this.m_ObjectTypeColumn, "m_ObjectTypeColumn");
            m_ObjectTypeColumn.FieldName = "ObjectDescription";
            m_ObjectTypeColumn.MinWidth = 120;
            m_ObjectTypeColumn.Name = "m_ObjectTypeColumn";
            m_ObjectTypeColumn.OptionsColumn.AllowEdit = false;
            m_ObjectTypeColumn.OptionsColumn.AllowSize = false;
            m_ObjectTypeColumn.OptionsColumn.FixedWidth = true;
            //
            // SubFolder
            //
            resources.ApplyResources(this.m_SubFolderColumn, "m_SubFolderColumn");
            m_SubFolderColumn.ColumnEdit = m_RepositoryItemCheckEdit;
            m_SubFolderColumn.FieldName = "DirectorySet";
            m_SubFolderColumn.MinWidth = 65;
            m_SubFolderColumn.Name = "m_SubFolderColumn";
            m_SubFolderColumn.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            m_SubFolderColumn.OptionsColumn.FixedWidth = true;
            //
            // FolderCheckbox
            //
            resources.ApplyResources(this.m_RepositoryItemCheckEdit, "m_SubfolderCheckedEditor");
            this.m_RepositoryItemCheckEdit.Name = "m_SubfolderCheckedEditor";
            this.m_RepositoryItemCheckEdit.CheckStateChanged += new System.EventHandler(this.m_TypeView_SelectedRowChanged);

            //FolderName
            //
            resources.ApplyResources(this.m_SubFolderNameColumn, "m_SubfolderNameColumn");
            m_SubFolderNameColumn.ColumnEdit = m_FolderNameEditor;
            m_SubFolderNameColumn.FieldName = "Directory";
            m_SubFolderNameColumn.Name = "m_SubfolderNameColumn";
            //
            // FolderNameEditor
            //
            resources.ApplyResources(this.m_FolderNameEditor, "m_SubfolderNameEditor");
            this.m_FolderNameEditor.Name = "m_SubfolderNameEditor";

            //
            // Control
            //
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(m_TablePanel);
            this.Controls.Add(m_TopButtonPanel);
            resources.ApplyResources(this, "$this");
            Name = "ScriptFolderStructure";
            ((ISupportInitialize)(m_TopButtonPanel)).EndInit();
            m_TopButtonPanel.ResumeLayout(false);
            m_FlowLayoutScriptFolderSructure.ResumeLayout(false);
            m_FlowLayoutScriptFolderSructure.PerformLayout();
            ((ISupportInitialize)(m_TablePanel)).EndInit();
            m_TablePanel.ResumeLayout(false);
            ((ISupportInitialize)(m_TypeGrid)).EndInit();
            ((ISupportInitialize)(m_TypeView)).EndInit();
            ((ISupportInitialize)(m_RepositoryItemCheckEdit)).EndInit();
            ((ISupportInitialize)(m_FolderNameEditor)).EndInit();
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
