/*
 * Builds the review step of the synchronization wizard, shown after the action list is created and
 * before the changes are applied. DoPopulationWork asks Executor to build the action list, then
 * rebuilds the tab strip and fills each tab. Folder synchronizations get a Files tab listing the
 * controller's sorted actions; other synchronizations get a tab showing the controller's directed
 * script. Both get a Summary tab that groups the controller's directed messages by the chosen
 * view, and a Warnings tab drawn and sorted by this page's own handlers. For folder destinations,
 * the encoding combo writes its choice into the target's database information, and SaveState
 * writes that information to the folder when the wizard moves forward.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL;
using System.ComponentModel;
using ZalriLio.DalbeBex.Engine;
using System.IO;
using System.Text;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Synchronization;
using ZalriLio.Shared.Controls.TextBoxControls;
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Repository;
using Microsoft.Win32;
using System.Linq;
using System.Drawing.Drawing2D;
using Message = ZalriLio.DalbeBex.Engine.Message;
using WarningSeverity = ZalriLio.Shared.ComparisonInterfaces.Deployment.WarningSeverity;
using WarningStrings = ZalriLio.SQLToolsUI.Common.WarningStrings;
using ObjectTypeHelper = ZalriLio.SQLToolsUI.Common.ObjectTypeHelper;
using FolderUtils = ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils;

#pragma warning disable 618,612

internal class SyncReviewPage : SyncPageBase
{
    private System.ComponentModel.IContainer components;
    private Label m_ObjectNumberLabel;
    private Label m_ObjectNumber;
    private TabControl m_TabControl;
    private TabPage tabSyncScript;
    private TabPage tabSummary;
    private TabPage tabWarnings;
    private LargeTextBox m_SyncScriptTextBox;
    private Panel m_SyncScriptPanelBorder;
    private Button m_SaveScriptBtn;
    private TabPage tabFolderFiles;
    private Panel m_SummaryTopPanel;
    /// <summary>
    /// Moves focus into the search box when the user tabs backward onto the find bar. It focuses
    /// the control itself, then moves focus forward two tab stops within it.
    /// </summary>
    private class IncrementalFindControl : IncrementalSearch
    {
        public void FocusSearchBox()
        {
            Focus();
            ProcessTabKey(true);
            ProcessTabKey(true);
        }
    }

    /// <summary>
    /// Find bar for the script tab; its next and previous events search m_SyncScriptTextBox.
    /// </summary>
    private IncrementalFindControl m_FindControl;
    private Panel m_SyncScriptTopPanel;
    private Button m_CopyScriptButton;
    private Panel m_SummaryTopBorder;
    private Label m_ViewByLabel;
    private ComboBox m_ViewByComboBox;

    private Button m_CopyActionsBtn;
    private Panel m_FilesTopBorder;
    private Panel m_FilesTopPanel;

    /// <summary>
    /// Shared list of choices for m_ScriptEncodingType. DoPopulationWork picks the entry whose
    /// EncodingType matches by scanning the combo's items, so each ScriptEncodingType should appear
    /// at most once here.
    /// </summary>
    private static readonly EncodingItem[] ScriptEncodingTypes = new EncodingItem[]
    {
        new EncodingItem("ASCII", ScriptEncodingType.ASCII),
        new EncodingItem("Unicode (UTF-16)", ScriptEncodingType.UTF16),
        new EncodingItem("Windows-1252", ScriptEncodingType.Windows1252),
        new EncodingItem("UTF-8", ScriptEncodingType.UTF8),
        new EncodingItem("UTF-8 with preamble", ScriptEncodingType.UTF8_BOM)
    };

    /// <summary>
    /// Initializes a new instance of the SyncReviewPage class
    /// </summary>
    public SyncReviewPage(SynchronizationWizard wizard) : base(wizard)
    {
        // Must run first, because every later line uses the controls it creates.
        InitializeComponent();
        SetTextLabelSizes();

        m_ScriptEncodingType.Items.AddRange(ScriptEncodingTypes);
        // Subscribed only after the items are added. Setting SelectedItem in DoPopulationWork then
        // fires the handler and pushes the encoding to Executor and the folder target.
        m_ScriptEncodingType.SelectedIndexChanged += m_ScriptEncodingType_SelectedIndexChanged;

        m_CopyFilesBtn.Image = ApplicationConfiguration.ImageRepository.Copy;
        m_CopyWarningsBtn.Image = ApplicationConfiguration.ImageRepository.Copy;
        m_SaveScriptBtn.Image = ApplicationConfiguration.ImageRepository.SaveSmall;
        m_CopyActionsBtn.Image = ApplicationConfiguration.ImageRepository.Copy;
        m_CopyScriptButton.Image = ApplicationConfiguration.ImageRepository.Copy;

        // Without visual styles, the find bar uses the system Control colour instead of the
        // designer's Window colour.
        if (!Application.RenderWithVisualStyles)
        {
            m_FindControl.BackColor = SystemColors.Control;
        }

        var il = new ImageList();
        // The tabs' images are the four severities GetImageForSeverity has one for (the engine's
        // enum names many more).
        foreach(WarningSeverity s in new[] { WarningSeverity.High, WarningSeverity.Medium, WarningSeverity.Low, WarningSeverity.Info })
            il.Images.Add(s.ToString(), UsefulFunctions.GetImageForSeverity(s));
        m_TabControl.ImageList = il;

        // One combo entry per SummaryGroupBy value. The entry's ToString supplies the text shown
        // in the combo.
        foreach(SummaryGroupBy g in Enum.GetValues(typeof(SummaryGroupBy)))
            m_ViewByComboBox.Items.Add(new SummaryGroupByItem(g));

        // Each grid gets a single text column. Only the files and groups grids use displayed-cell
        // sizing with a minimum width. The details grid sizes its column in
        // m_SummaryDetailsGridView_Resize instead.
        addTextToColumn(m_FilesDataGrid, true).Name = "Affected files";
        addTextToColumn(m_SummaryGroupsGridView, true);
        addTextToColumn(m_SummaryDetailsGridView, false);
        // Passes the groups grid to the details grid; the designer had passed null.
        m_SummaryDetailsGridView.SetSummaryGridView(m_SummaryGroupsGridView);
        // Replaces the title the designer set, so a folder destination reads "Review" instead of
        // "Review Script".
        if (Executor.FolderDestination)
        {
            SyncStepOverview = "Review";
            Text = "Review";
        }
        else
        {
            SyncStepOverview = "Review script";
            Text = "Review Script";
        }
    }

    /// <summary>
    /// Acts only for a folder destination whose target really is a FolderDataSource. It stores the
    /// chosen encoding both on Executor and on the target's DatabaseInformation. The file on disk
    /// is written later, by SaveState.
    /// </summary>
    void m_ScriptEncodingType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (Executor.FolderDestination)
        {
            FolderDataSource destinationDataSource = SynchronizationWizardExecutor.Target as FolderDataSource;
            if (destinationDataSource != null)
            {
                Executor.ScriptEncodingType = ((EncodingItem)m_ScriptEncodingType.SelectedItem).EncodingType;
                destinationDataSource.DatabaseInformation.ScriptEncodingType = Executor.ScriptEncodingType;
            }
        }
    }

    /// <summary>
    /// Adds one text column and returns it so the caller can set its Name. MinimumWidth comes from
    /// the grid's width at the time of the call, that is, its designer size. For example, the files
    /// grid at 850 wide gets a minimum of 848, and the groups grid at 240 gets 238. The name starts
    /// empty; callers and m_ViewByComboBox_SelectedIndexChanged set it later.
    /// </summary>
    private static DataGridViewColumn addTextToColumn(DataGridView gridView, bool setSizingMode)
    {
        var cellTemplate = new DataGridViewColumn();
        cellTemplate.CellTemplate = new DataGridViewTextBoxCell();

        if (setSizingMode)
        {
            // Size the column to its displayed cells, and set the min width to the data grid
            // width, essentially hiding the horizontal scrollbar.                
            cellTemplate.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            cellTemplate.MinimumWidth = gridView.Width - 2;
        }

        cellTemplate.Name = string.Empty;
        gridView.Columns.Add(cellTemplate);

        return cellTemplate;
    }

    /// <summary>
    /// Changes the tab order only on the script tab. Tab from the tab strip goes straight to the
    /// find bar, and Shift+Tab from the save button goes to the find bar's search box. Every other
    /// case uses the default order.
    /// </summary>
    protected override bool ProcessTabKey(bool forward)
    {
        if(m_TabControl.SelectedTab == tabSyncScript)
        {
            if(forward)
            {
                if(m_TabControl.Focused)
                {
                    m_FindControl.Focus();
                    return true;
                }
            }
            else
            {
                if(m_SaveScriptBtn.Focused)
                {
                    m_FindControl.FocusSearchBox();
                    return true;
                }
            }
        }

        return base.ProcessTabKey(forward);
    }

    public override bool SaveState(bool moveNext)
    {
        // Writes the database information file only when moving forward to a folder destination.
        // The file carries the encoding chosen on this page. Moving back leaves the folder
        // untouched.
        if(moveNext && Executor.FolderDestination)
        {
            FolderDataSource destinationDataSource = SynchronizationWizardExecutor.Target as FolderDataSource;
            if (destinationDataSource != null)
            {
                FolderUtils.WriteDatabaseInformationFile(destinationDataSource.DatabaseInformation, destinationDataSource.Path);
            }
        }
        return base.SaveState(moveNext);
    }

    public override DialogResult DoPopulationWork()
    {
        // The action list has to exist before any tab can be filled. Any result other than OK is
        // returned at once, and the page stays unpopulated.
        var result = Executor.CreateActionList(ParentForm);
        if (result != DialogResult.OK)
            return result;
        
        if (Executor.FolderDestination)
        {
            var fds = SynchronizationWizardExecutor.Target as FolderDataSource;
            if (fds != null)
            {
        // Is this the first time we are saving in this folder - or is there no information file
                string path = fds.Path;
                bool exists = false;
                ScriptDatabaseInformation databaseInformation = null;
                // exists is true when the information file loads, or when it is present but badly
                // formatted. Any other error code counts as no file. If the load throws, the
                // exception is ignored and exists stays false.
                try
                {
                    FolderInformationErrors errors;
                    FolderUtils.TryLoadScriptDatabaseInfomation(path, out databaseInformation, out errors);
                    exists = ((errors == FolderInformationErrors.OK) || (errors == FolderInformationErrors.DatabaseInformationBadFormat));
                }
                catch
                {
                }

                // The encoding recorded in the folder wins; without it, Executor's current
                // encoding is used.
                var scriptEncoding = databaseInformation == null ? Executor.ScriptEncodingType : databaseInformation.ScriptEncodingType;

                // Selecting the matching item fires m_ScriptEncodingType_SelectedIndexChanged,
                // which copies the encoding back to Executor and the target. If no item matches,
                // the selection is left as it was.
                foreach (EncodingItem item in m_ScriptEncodingType.Items)
                {
                    if (item.EncodingType == scriptEncoding)
                    {
                        m_ScriptEncodingType.SelectedItem = item;

                        break;
                    }
                }


                // A folder that already has an information file keeps its recorded encoding, so
                // the user cannot change it.
                if (exists)
                {
                    m_ScriptEncodingType.Enabled = false;
                }
            }
        }
        else
        {
            // The encoding choice applies only to folder destinations.
            m_ScriptEncodingType.Visible = false;
            m_ScriptEncodingType_Label.Visible = false;
        }

        // The designer adds all four tabs; here they are cleared and re-added on every population.
        // Only the relevant pages remain, in this order: Files or script, then Summary, then
        // Warnings.
        m_TabControl.Controls.Clear();
        
        if (Executor.SynchronizeToFolder)
        {
            m_TabControl.Controls.Add(tabFolderFiles);
        }
        else
        {
            m_TabControl.Controls.Add(tabSyncScript);
        }
        m_TabControl.Controls.Add(tabSummary);
        m_TabControl.Controls.Add(tabWarnings);

        if (!Executor.SynchronizeToFolder)
        {
            // The script tab displays the controller's directed execution block; folder
            // synchronizations show the file list instead.
            m_SyncScriptTextBox.ExecutionBlock = ApplicationConfiguration.Controller.DirectedExecutionBlock;
        }
        else
        {
            PopulateAffectedFiles();
        }

        {
            // The view resets to Object. If Object is already selected, assigning it would not
            // raise SelectedIndexChanged, so the handler is called directly to rebuild the groups
            // from the current messages. The fresh item matches the selection through value
            // equality in SummaryGroupByItem.
            SummaryGroupByItem defaultEntry = new SummaryGroupByItem(SummaryGroupBy.Object);
            if (defaultEntry.Equals(m_ViewByComboBox.SelectedItem))
            {
                m_ViewByComboBox_SelectedIndexChanged(m_ViewByComboBox, EventArgs.Empty);
            }
            else
            {
                m_ViewByComboBox.SelectedItem = defaultEntry;
            }

            // The count is one less than the groups grid's row count. It drops by one more, only
            // once, if any DatabaseObjectSummaryGroup returns false from GetRegularFont. For
            // example, 6 rows with such a group give a count of 4.
            var groupCount = m_SummaryGroupsGridView.Rows.Count - 1;
            SummaryGroupList list = m_SummaryGroupsGridView.GetSummaryGroups();
            if(list.Exists(g => (g is DatabaseObjectSummaryGroup) && !((DatabaseObjectSummaryGroup)g).GetRegularFont()))
                groupCount--;
            SetObjectCount(m_ObjectNumber, m_ObjectNumberLabel, groupCount);
            // Replaces the plural label that SetObjectCount leaves for a count of one.
            if(groupCount == 1)
                m_ObjectNumberLabel.Text = "object selected for synchronization";

            // This list becomes grdWarnings.DataSource. The sort and copy handlers cast DataSource
            // back to List<Message>, so it must stay a List<Message>.
            var warnings = new List<Message>();
            WarningSeverity? highestSeverity = null;

            if(ApplicationConfiguration.Controller.DirectedWarnings != null)
            {
                foreach (Message warning in ApplicationConfiguration.Controller.DirectedWarnings)
                {
                    warnings.Add(warning);
                    // A lower sort index means a more severe warning, so the tab icon follows the
                    // most severe warning seen; the first warning is the most severe so far.
                    if (!highestSeverity.HasValue || UsefulFunctions.GetSortIndexForWarningSeverity(warning.WarningSeverity) <= UsefulFunctions.GetSortIndexForWarningSeverity(highestSeverity.Value))
                    {
                        highestSeverity = warning.WarningSeverity;
                    }
                }
            }

            // Checkout warnings are added only for folder synchronizations whose target has
            // GetLatestVersion set. The direct cast requires Target to be a FolderDataSource in
            // this mode.
            if (Executor.SynchronizeToFolder)
            {
                if (((FolderDataSource)SynchronizationWizardExecutor.Target).GetLatestVersion)
                {
                    foreach (Message warning in ApplicationConfiguration.Controller.GetCheckOutFileWarnings(ParentForm))
                    {
                        warnings.Add(warning);
                        if (!highestSeverity.HasValue || UsefulFunctions.GetSortIndexForWarningSeverity(warning.WarningSeverity) <= UsefulFunctions.GetSortIndexForWarningSeverity(highestSeverity.Value))
                        {
                            highestSeverity = warning.WarningSeverity;
                        }
                    }
                }
            }

            grdWarnings.DataSource = warnings;

            // The key is the severity's name, which matches the keys given to the tab ImageList in
            // the constructor. With no warnings, the tab keeps whatever image key it already had.
            if(highestSeverity.HasValue)
                tabWarnings.ImageKey = highestSeverity.ToString();

            // Any warning brings the Warnings tab to the front. With none, the copy button is
            // disabled.
            switch(warnings.Count)
            {
                case 0:
                    tabWarnings.Text = "0 Warnings";
                    m_CopyWarningsBtn.Enabled = false;
                    break;
                case 1:
                    tabWarnings.Text = "1 Warning";
                    m_TabControl.SelectedTab = tabWarnings;
                    m_CopyWarningsBtn.Enabled = true;
                    break;
                default:
                    tabWarnings.Text = String.Format("{0} Warnings", warnings.Count);
                    m_TabControl.SelectedTab = tabWarnings;
                    m_CopyWarningsBtn.Enabled = true;
                    break;
            }
            return DialogResult.OK;
        }
    }

    /// <summary>
    /// Fills the Files tab in the key order of the controller's SortedActions. A create action
    /// yields a group with the object's type and file name. A rewrite yields ObjectType.None, which
    /// the copy button labels as a modification. Any other action asks Executor for a group and is
    /// skipped if it gets null. insertAtTop is never set to true here, so rows are appended in key
    /// order.
    /// </summary>
    private void PopulateAffectedFiles()
    {
        m_FilesDataGrid.Rows.Clear();
        SortedDictionary<string, ScriptSynchronizationAction> actions = ApplicationConfiguration.Controller.SortedActions;
        foreach (KeyValuePair<string, ScriptSynchronizationAction> actionsKvp in actions)
        {
            bool insertAtTop = false;
            FilesSummaryGroup filesSummaryGroup;
            if (actionsKvp.Value is ScriptSynchronizationActionCreateObject)
            {
                ScriptSynchronizationActionCreateObject createActionForThisFile = (ScriptSynchronizationActionCreateObject)actionsKvp.Value;
                filesSummaryGroup = new FilesSummaryGroup(createActionForThisFile.DatabaseObject.ObjectType, createActionForThisFile.ShortFileName);
            }
            else if (actionsKvp.Value is ScriptSynchronizationActionRewrite)
            {
                filesSummaryGroup = new FilesSummaryGroup(ObjectType.None, actionsKvp.Value.ShortFileName);
            }
            else
            {
                filesSummaryGroup = Executor.GetFileSummaryGroupForUnknownType(actionsKvp.Value);
                if (filesSummaryGroup == null)
                    continue;
            }
            DataGridViewRow row = new DataGridViewRow();
            row.Cells.Add(new SummaryGroupCell(filesSummaryGroup));
            if (insertAtTop)
            {
                m_FilesDataGrid.Rows.Insert(0, row);
            }
            else
            {
                m_FilesDataGrid.Rows.Add(row);
            }
        }
    }

    /// <summary>
    /// Maps the selected tab to a help topic. The Summary and Files tabs share one topic, and -1 is
    /// returned when no known tab is selected.
    /// </summary>
    public override int ContextHelpId
    {
        get
        {
            TabPage activeTab = m_TabControl.SelectedTab;
            if (activeTab == tabSyncScript)
            {
                return ApplicationConfiguration.Help.SynchronizationWizardSummarySyncScript;
            }
            else if (activeTab == tabSummary || activeTab == tabFolderFiles)
            {
                return ApplicationConfiguration.Help.SynchronizationWizardSummaryModificatons;
            }
            else if (activeTab == tabWarnings)
            {
                return ApplicationConfiguration.Help.SynchronizationWizardSummaryWarnings;
            }
            else
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Writes one CRLF-terminated line per row. Rows whose first cell is not a SummaryGroupCell are
    /// skipped. The true argument keeps the text on the clipboard after the application exits.
    /// </summary>
    private void m_CopyFilesBtn_Click(object sender, EventArgs e)
    {
        var sb = new StringBuilder();

        foreach (DataGridViewRow row in m_FilesDataGrid.Rows)
        {
            var textCell = row.Cells[0] as SummaryGroupCell;
            if (textCell == null)
                continue;
            FilesSummaryGroup summaryGroup = (FilesSummaryGroup)textCell.Value;
            if (summaryGroup.ObjectType == ObjectType.None)
            {
                sb.Append("Modify file");
            }
            else
            {
                sb.Append("Create file ");
            }
            sb.Append(summaryGroup.GroupTitle);
            sb.Append("\r\n");
        }
        Clipboard.SetDataObject(sb.ToString(), true);

    }

    /// <summary>
    /// The only difference from the backward search is the second argument, true here, passed to
    /// FindString.
    /// </summary>
    private void m_FindControl_SearchForward(object sender, SearchEventArgs e)
    {
        e.Found = m_SyncScriptTextBox.FindString(e.SearchString, true, false);
    }

    private void m_FindControl_SearchBackward(object sender, SearchEventArgs e)
    {
        e.Found = m_SyncScriptTextBox.FindString(e.SearchString, false, false);
    }

    /// <summary>
    /// Copies the whole execution block as text, not just a selection.
    /// </summary>
    private void m_CopyScriptButton_Click(object sender, System.EventArgs e)
    {
        Clipboard.SetDataObject(m_SyncScriptTextBox.ExecutionBlock.GetString());
    }

    /// <summary>
    /// Saves with the application's default encoding, not the folder encoding chosen on the Files
    /// tab, and offers the executor's default auto-save file.
    /// </summary>
    private void m_SaveScriptButton_Click(object sender, System.EventArgs e)
    {
        UsefulFunctions.SaveSQLScript(m_SyncScriptTextBox.ExecutionBlock, ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding, SynchronizationWizardExecutor.GetDefaultAutoSaveFile());
    }

    /// <summary>
    /// Rebuilds the groups grid from the controller's directed messages for the chosen grouping.
    /// Items that are not Message are dropped by OfType. Both modification groupings share the same
    /// column names and button text.
    /// </summary>
    private void m_ViewByComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        SummaryGroupBy groupBy = ((SummaryGroupByItem) m_ViewByComboBox.SelectedItem).GetGroupBy();
        m_SummaryGroupsGridView.SetSummaryGroups(new SummaryGroupList(ApplicationConfiguration.Controller.DirectedMessages.OfType<Message>().ToList(), groupBy));

        switch (groupBy)
        {
            case SummaryGroupBy.Object:
                m_SummaryGroupsGridView.Columns[0].Name = "Objects affected";
                m_SummaryDetailsGridView.Columns[0].Name = "Actions";
                m_CopyActionsBtn.Text = "C&opy Actions to Clipboard";
                break;

            case SummaryGroupBy.Modification:
            case SummaryGroupBy.ModificationInOrder:
                m_SummaryGroupsGridView.Columns[0].Name = "Modifications";
                m_SummaryDetailsGridView.Columns[0].Name = "Actions";
                m_CopyActionsBtn.Text = "C&opy Modifications to Clipboard";
                break;
        }
    }

    /// <summary>
    /// Writes each group title on its own line, with its messages tab-indented beneath it, for
    /// example "Title\r\n\tAction text\r\n".
    /// </summary>
    private void m_CopyActionsBtn_Click(object sender, EventArgs e)
    {
        var sb = new StringBuilder();
        foreach (SummaryGroup summaryGroup in m_SummaryGroupsGridView.GetSummaryGroups())
        {
            {
                sb.Append(summaryGroup.GroupTitle);
                sb.Append("\r\n");
                foreach (Message summaries in summaryGroup)
                {
                    sb.Append("\t");
                    sb.Append(summaries.Text);
                    sb.Append("\r\n");
                }
            }
        }
        Clipboard.SetDataObject(sb.ToString(), true);
    }


    /// <summary>
    /// Gives the grid the cell's text as "severity: heading", a blank line, then the message. The
    /// visible cell is painted by grdWarningsView_CustomDrawCell.
    /// </summary>
    private void warningsView_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
    {
        Message message = (Message)grdWarningsView.GetRow(e.RowHandle);
        var severity = message.WarningSeverity;
        var sevAndTitle = string.Format("{0}: {1}", UsefulFunctions.GetTextForSeverity(severity), WarningStrings.GetWarningStringHeading(message.MessageTypeID));
        e.DisplayText = sevAndTitle + "\n\n" + message.Text;
    }

    /// <summary>
    /// Paints each warning in three bands. First, the severity icon at the top-left inset by 2,
    /// with the bold title beside it. Second, a 16x16 object icon and the object name, drawn only
    /// when the message has a DatabaseObject, though the space is always kept. Third, the gray
    /// message text, top-aligned. With a 16x16 severity icon and bounds starting at (0,0), the
    /// title starts at x 20, the object row at y 18, and the message at y 36.
    /// </summary>
    private void grdWarningsView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
        Message message = (Message)grdWarningsView.GetRow(e.RowHandle);
        var severity = message.WarningSeverity;
        var icon = UsefulFunctions.GetImageForSeverity(severity);
        var sevAndTitle = string.Format("{0}: {1}", UsefulFunctions.GetTextForSeverity(severity), WarningStrings.GetWarningStringHeading(message.MessageTypeID));
        var severityTitle = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2,
                                                    icon.Width, icon.Height);
        e.Graphics.DrawImage(icon, severityTitle);
        var title = new Rectangle(severityTitle.Right + 2, severityTitle.Y,
                                            e.Bounds.Right - severityTitle.Right, severityTitle.Height);
        var format = new StringFormat();
        format.LineAlignment = StringAlignment.Center;
        format.Alignment = StringAlignment.Near;
        format.Trimming = StringTrimming.EllipsisCharacter;
        var obj = new Rectangle(title.X, severityTitle.Bottom, 16, 16);
        var objName = new Rectangle(obj.Right + 2, obj.Y, e.Bounds.Right - (obj.Right + 2), 16);

        // The bold font is created per cell from the cell's own font and disposed once the title
        // and object name are drawn.
        using (var boldFont = new Font(e.Appearance.Font, FontStyle.Bold))
        {
            e.Graphics.DrawString(sevAndTitle, boldFont, SystemBrushes.ControlText, title, format);
            if (message.DatabaseObject != null)
            {
                Image objIcon = ObjectTypeHelper.GetImageForObjectType(message.DatabaseObject.ObjectType);
                var objText = message.DatabaseObject.Name;
                e.Graphics.DrawImage(objIcon, obj);
                e.Graphics.DrawString(objText, boldFont, SystemBrushes.ControlText, objName, format);
            }
        }

        var message1 = new Rectangle(title.X, obj.Bottom + 2, title.Width, e.Bounds.Bottom - (obj.Bottom + 2));
        format.LineAlignment = StringAlignment.Near;
        e.Graphics.DrawString(message.Text, e.Appearance.Font, Brushes.Gray, message1, format);
        format.Dispose();
        // Marks the cell as painted so the grid skips its default drawing.
        e.Handled = true;
    }

    /// <summary>
    /// Sorts the warning column with MessageComparer, reading both rows from the
    /// List&lt;Message&gt; data source by their source index.
    /// </summary>
    private void grdWarningsView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
        if (e.Column == m_WarningsGridColumn)
        {
            Message message1 = ((List<Message>)grdWarnings.DataSource)[e.ListSourceRowIndex1];
            Message message2 = ((List<Message>)grdWarnings.DataSource)[e.ListSourceRowIndex2];
            e.Result = MessageComparer.CompareMessages(message1, message2);
            e.Handled = true;
        }
    }

    private void m_CopyWarningsBtn_Click(object sender, EventArgs e)
    {
        // Sorts a copy of the list with the same comparer the grid uses, so the clipboard text
        // follows the grid's order.
        var messages = ((List<Message>)(grdWarnings.DataSource)).ToArray();

        Array.Sort(messages, new MessageComparer());

        var sb2 = new StringBuilder();

        foreach (var message in messages)
        {
            sb2.Append("Severity: ");
            sb2.Append(UsefulFunctions.GetTextForSeverity(message.WarningSeverity));
            sb2.Append("\r\n");
            if (message.DatabaseObject != null)
            {
                sb2.Append("Object: ");
                sb2.Append(message.DatabaseObject.Name);
                sb2.Append("\r\n");
            }
            sb2.Append("Title: ");
            sb2.Append(WarningStrings.GetWarningStringHeading(message.MessageTypeID));
            sb2.Append("\r\n");
            sb2.Append("Message: ");
            sb2.Append(message.Text);
            sb2.Append("\r\n");
            sb2.Append("----------------------------------------------------\r\n");
        }
        Clipboard.SetDataObject(sb2.ToString(), true);
    }

    /// <summary>
    /// The designer attaches this handler to both summary grids. Only vertical scrolling brings new
    /// rows into view, and those rows may need a wider column.
    /// </summary>
    private void m_SummaryGroupsGridView_Scroll(object sender, ScrollEventArgs e)
    {
        if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
            FixSummaryGroupsGridView((DataGridView)sender);
    }

    /// <summary>
    /// Widens the first column when the displayed cells need more than its current width. It never
    /// shrinks the column.
    /// </summary>
    private void FixSummaryGroupsGridView(DataGridView dataGridView)
    {
        DataGridViewColumn column = dataGridView.Columns[0];
        int minWidthRequestedByCells = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.DisplayedCells, true);
        if (minWidthRequestedByCells > column.Width)
            dataGridView.AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.DisplayedCells);
    }

    /// <summary>
    /// Resize can fire from InitializeComponent, before the constructor adds the column, so a grid
    /// without columns is skipped.
    /// </summary>
    private void m_SummaryDetailsGridView_Resize(object sender, EventArgs e)
    {
        if (m_SummaryDetailsGridView.Columns.Count <= 0)
            return;

        DataGridViewColumn column = m_SummaryDetailsGridView.Columns[0];
        int minWidthRequestedByCells = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.DisplayedCells, true);
        // Leaves 19 pixels of the grid's width unused. For example, at width 610 the available
        // width is 591. Cells wanting 700 trigger an auto-resize to fit them; otherwise the column
        // is set to exactly 591.
        int widthAvailableForAction = m_SummaryDetailsGridView.Width - 19;
        if (minWidthRequestedByCells > widthAvailableForAction)
        {
            m_SummaryDetailsGridView.AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.DisplayedCells);
        }
        else
        {
            column.Width = widthAvailableForAction;
        }
    }

    private void m_FindControl_FindOpen(object sender, FindEventArgs e)
    {
        // The page's incremental search bar is shown (this version's FindEventArgs has no Cancel,
        // so the text box's own bar opens too).
        m_FindControl.ShowInteractiveSearch();
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
        DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
        m_ObjectNumberLabel = new Label();
        m_ObjectNumber = new Label();
        m_TabControl = new TabControl();
        tabFolderFiles = new TabPage();
        m_FilesDataGrid = new DataGridView();
        m_FilesTopBorder = new Panel();
        m_FilesTopPanel = new Panel();
        m_ScriptEncodingType_Label = new Label();
        m_ScriptEncodingType = new ComboBox();
        m_FilesDesc = new Label();
        m_CopyFilesBtn = new Button();
        tabSyncScript = new TabPage();
        m_SyncScriptPanelBorder = new Panel();
        m_SyncScriptTextBox = new LargeTextBox();
        m_SyncScriptTopPanel = new Panel();
        m_SaveScriptBtn = new Button();
        m_FindControl = new IncrementalFindControl();
        m_CopyScriptButton = new Button();
        tabSummary = new TabPage();
        m_SummaryDetailsGridView = new SummaryMessageGrid();
        m_SummaryGroupsGridView = new SummaryGroupGrid();
        m_SummaryTopBorder = new Panel();
        m_SummaryTopPanel = new Panel();
        m_ViewByLabel = new Label();
        m_ViewByComboBox = new ComboBox();
        m_CopyActionsBtn = new Button();
        tabWarnings = new TabPage();
        m_WarningsTopBorder = new Panel();
        grdWarnings = new GridControl();
        grdWarningsView = new SafeGridView();
        m_WarningsGridColumn = new GridColumn();
        repositoryItemMemoEdit1 = new RepositoryItemMemoEdit();
        repositoryItemTextEdit1 = new RepositoryItemTextEdit();
        m_WarningsTopPanel = new Panel();
        m_WarningsDesc = new Label();
        m_CopyWarningsBtn = new Button();
        m_TabControl.SuspendLayout();
        tabFolderFiles.SuspendLayout();
        ((ISupportInitialize)m_FilesDataGrid).BeginInit();
        m_FilesTopPanel.SuspendLayout();
        tabSyncScript.SuspendLayout();
        m_SyncScriptTopPanel.SuspendLayout();
        tabSummary.SuspendLayout();
        ((ISupportInitialize)m_SummaryDetailsGridView).BeginInit();
        ((ISupportInitialize)m_SummaryGroupsGridView).BeginInit();
        m_SummaryTopPanel.SuspendLayout();
        tabWarnings.SuspendLayout();
        ((ISupportInitialize)grdWarnings).BeginInit();
        ((ISupportInitialize)grdWarningsView).BeginInit();
        ((ISupportInitialize)repositoryItemMemoEdit1).BeginInit();
        ((ISupportInitialize)repositoryItemTextEdit1).BeginInit();
        m_WarningsTopPanel.SuspendLayout();
        SuspendLayout();
        // 
        // m_ObjectNumberLabel
        // 
        m_ObjectNumberLabel.AutoSize = true;
        m_ObjectNumberLabel.Font = new Font("Tahoma", 8.25F);
        m_ObjectNumberLabel.Location = new Point(33, 17);
        m_ObjectNumberLabel.Name = "m_ObjectNumberLabel";
        m_ObjectNumberLabel.Size = new Size(180, 13);
        m_ObjectNumberLabel.TabIndex = 5;
        m_ObjectNumberLabel.Text = "objects selected for synchronization";
        // 
        // m_ObjectNumber
        // 
        m_ObjectNumber.AutoSize = true;
        m_ObjectNumber.Font = new Font("Tahoma", 10F, FontStyle.Bold);
        m_ObjectNumber.Location = new Point(18, 15);
        m_ObjectNumber.Name = "m_ObjectNumber";
        m_ObjectNumber.Size = new Size(17, 17);
        m_ObjectNumber.TabIndex = 4;
        m_ObjectNumber.Text = "0";
        // 
        // m_TabControl
        // 
        m_TabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right)));
        m_TabControl.Controls.Add(tabFolderFiles);
        m_TabControl.Controls.Add(tabSyncScript);
        m_TabControl.Controls.Add(tabSummary);
        m_TabControl.Controls.Add(tabWarnings);
        m_TabControl.Font = new Font("Tahoma", 8.25F);
        m_TabControl.Location = new Point(3, 49);
        m_TabControl.Name = "m_TabControl";
        m_TabControl.SelectedIndex = 0;
        m_TabControl.Size = new Size(864, 354);
        m_TabControl.TabIndex = 3;
        // 
        // tabFolderFiles
        // 
        tabFolderFiles.Controls.Add(m_FilesDataGrid);
        tabFolderFiles.Controls.Add(m_FilesTopBorder);
        tabFolderFiles.Controls.Add(m_FilesTopPanel);
        tabFolderFiles.Location = new Point(4, 22);
        tabFolderFiles.Name = "tabFolderFiles";
        tabFolderFiles.Padding = new Padding(3);
        tabFolderFiles.Size = new Size(856, 328);
        tabFolderFiles.TabIndex = 3;
        tabFolderFiles.Text = "Files";
        tabFolderFiles.UseVisualStyleBackColor = true;
        // 
        // m_FilesDataGrid
        // 
        m_FilesDataGrid.AllowUserToAddRows = false;
        m_FilesDataGrid.AllowUserToDeleteRows = false;
        m_FilesDataGrid.AllowUserToResizeColumns = false;
        m_FilesDataGrid.AllowUserToResizeRows = false;
        m_FilesDataGrid.BackgroundColor = SystemColors.Window;
        m_FilesDataGrid.BorderStyle = BorderStyle.Fixed3D;
        m_FilesDataGrid.CellBorderStyle = DataGridViewCellBorderStyle.None;
        m_FilesDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle1.BackColor = SystemColors.Window;
        dataGridViewCellStyle1.Font = new Font("Tahoma", 8.25F);
        dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
        dataGridViewCellStyle1.SelectionBackColor = SystemColors.Window;
        dataGridViewCellStyle1.SelectionForeColor = SystemColors.ControlText;
        dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
        m_FilesDataGrid.DefaultCellStyle = dataGridViewCellStyle1;
        m_FilesDataGrid.Dock = DockStyle.Fill;
        m_FilesDataGrid.Location = new Point(3, 40);
        m_FilesDataGrid.MultiSelect = false;
        m_FilesDataGrid.Name = "m_FilesDataGrid";
        m_FilesDataGrid.ReadOnly = true;
        m_FilesDataGrid.RowHeadersVisible = false;
        m_FilesDataGrid.RowTemplate.Height = 24;
        m_FilesDataGrid.Size = new Size(850, 285);
        m_FilesDataGrid.StandardTab = true;
        m_FilesDataGrid.TabIndex = 2;
        // 
        // m_FilesTopBorder
        // 
        m_FilesTopBorder.BackColor = SystemColors.ActiveBorder;
        m_FilesTopBorder.Dock = DockStyle.Top;
        m_FilesTopBorder.Location = new Point(3, 39);
        m_FilesTopBorder.Name = "m_FilesTopBorder";
        m_FilesTopBorder.Size = new Size(850, 1);
        m_FilesTopBorder.TabIndex = 2;
        // 
        // m_FilesTopPanel
        // 
        m_FilesTopPanel.BackColor = Color.Transparent;
        m_FilesTopPanel.Controls.Add(m_ScriptEncodingType_Label);
        m_FilesTopPanel.Controls.Add(m_ScriptEncodingType);
        m_FilesTopPanel.Controls.Add(m_FilesDesc);
        m_FilesTopPanel.Controls.Add(m_CopyFilesBtn);
        m_FilesTopPanel.Dock = DockStyle.Top;
        m_FilesTopPanel.Location = new Point(3, 3);
        m_FilesTopPanel.Name = "m_FilesTopPanel";
        m_FilesTopPanel.Size = new Size(850, 36);
        m_FilesTopPanel.TabIndex = 1;
        // 
        // m_ScriptEncodingType_Label
        // 
        m_ScriptEncodingType_Label.AutoSize = true;
        m_ScriptEncodingType_Label.Location = new Point(346, 10);
        m_ScriptEncodingType_Label.Name = "m_ScriptEncodingLabel";
        m_ScriptEncodingType_Label.Size = new Size(84, 13);
        m_ScriptEncodingType_Label.TabIndex = 3;
        m_ScriptEncodingType_Label.Text = "Script Encoding:";
        // 
        // m_ScriptEncodingType
        // 
        m_ScriptEncodingType.FormattingEnabled = true;
        m_ScriptEncodingType.Location = new Point(436, 7);
        m_ScriptEncodingType.Name = "m_ScriptEncodingType";
        m_ScriptEncodingType.Size = new Size(169, 21);
        m_ScriptEncodingType.TabIndex = 2;
        // 
        // m_FilesDesc
        // 
        m_FilesDesc.AutoSize = true;
        m_FilesDesc.Font = new Font("Tahoma", 8.25F);
        m_FilesDesc.Location = new Point(8, 10);
        m_FilesDesc.Name = "m_FilesDesc";
        m_FilesDesc.Size = new Size(259, 13);
        m_FilesDesc.TabIndex = 1;
        m_FilesDesc.Text = "The files that will be affected by this synchronization";
        // 
        // m_CopyFilesBtn
        // 
        m_CopyFilesBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_CopyFilesBtn.Font = new Font("Tahoma", 8.25F);
        m_CopyFilesBtn.Location = new Point(653, 5);
        m_CopyFilesBtn.Name = "m_CopyFilesBtn";
        m_CopyFilesBtn.Size = new Size(193, 23);
        m_CopyFilesBtn.TabIndex = 1;
        m_CopyFilesBtn.Text = "C&opy Actions to Clipboard";
        m_CopyFilesBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
        m_CopyFilesBtn.UseVisualStyleBackColor = true;
        m_CopyFilesBtn.Click += m_CopyFilesBtn_Click;
        // 
        // tabSyncScript
        // 
        tabSyncScript.Controls.Add(m_SyncScriptPanelBorder);
        tabSyncScript.Controls.Add(m_SyncScriptTextBox);
        tabSyncScript.Controls.Add(m_SyncScriptTopPanel);
        tabSyncScript.Location = new Point(4, 22);
        tabSyncScript.Name = "tabSyncScript";
        tabSyncScript.Padding = new Padding(3);
        tabSyncScript.Size = new Size(856, 328);
        tabSyncScript.TabIndex = 0;
        tabSyncScript.Text = "Synchronization Script";
        tabSyncScript.UseVisualStyleBackColor = true;
        // 
        // m_SyncScriptPanelBorder
        // 
        m_SyncScriptPanelBorder.BackColor = SystemColors.ActiveBorder;
        m_SyncScriptPanelBorder.Dock = DockStyle.Top;
        m_SyncScriptPanelBorder.Location = new Point(3, 39);
        m_SyncScriptPanelBorder.Name = "m_SyncScriptPanelBorder";
        m_SyncScriptPanelBorder.Size = new Size(850, 1);
        m_SyncScriptPanelBorder.TabIndex = 2;
        // 
        // m_SyncScriptTextBox
        // 
        m_SyncScriptTextBox.BackColor = SystemColors.Window;
        m_SyncScriptTextBox.BorderStyle = BorderStyle.Fixed3D;
        m_SyncScriptTextBox.CaseSensitiveSearch = false;
        m_SyncScriptTextBox.Dock = DockStyle.Fill;
        m_SyncScriptTextBox.ExecutionBlock = null;
        m_SyncScriptTextBox.Font = new Font("Lucida Console", (float)9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        m_SyncScriptTextBox.HighlightCurrentLine = false;
        m_SyncScriptTextBox.Location = new Point(3, 39);
        m_SyncScriptTextBox.Name = "m_SyncScriptTextBox";
        m_SyncScriptTextBox.Size = new Size(850, 286);
        m_SyncScriptTextBox.TabIndex = 5;
        m_SyncScriptTextBox.FindOpen += m_FindControl_FindOpen;
        // 
        // m_SyncScriptTopPanel
        // 
        m_SyncScriptTopPanel.BackColor = Color.Transparent;
        m_SyncScriptTopPanel.Controls.Add(m_SaveScriptBtn);
        m_SyncScriptTopPanel.Controls.Add(m_FindControl);
        m_SyncScriptTopPanel.Controls.Add(m_CopyScriptButton);
        m_SyncScriptTopPanel.Dock = DockStyle.Top;
        m_SyncScriptTopPanel.Location = new Point(3, 3);
        m_SyncScriptTopPanel.Name = "m_SyncScriptTopPanel";
        m_SyncScriptTopPanel.Size = new Size(850, 36);
        m_SyncScriptTopPanel.TabIndex = 1;
        // 
        // m_SaveScriptBtn
        // 
        m_SaveScriptBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_SaveScriptBtn.BackColor = SystemColors.Control;
        m_SaveScriptBtn.Location = new Point(551, 5);
        m_SaveScriptBtn.Name = "m_SaveScriptBtn";
        m_SaveScriptBtn.Size = new Size(96, 23);
        m_SaveScriptBtn.TabIndex = 3;
        m_SaveScriptBtn.Text = "S&ave Script...";
        m_SaveScriptBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
        m_SaveScriptBtn.UseVisualStyleBackColor = true;
        m_SaveScriptBtn.Click += m_SaveScriptButton_Click;
        // 
        // m_FindControl
        // 
        m_FindControl.AllowClose = false;
        m_FindControl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_FindControl.BackColor = SystemColors.Window;
        m_FindControl.Location = new Point(251, 4);
        m_FindControl.MaximumSize = new Size(2000, 28);
        m_FindControl.MinimumSize = new Size(166, 28);
        m_FindControl.Name = "m_FindControl";
        m_FindControl.NotFoundColor = Color.Pink;
        m_FindControl.Size = new Size(314, 28);
        m_FindControl.TabIndex = 2;
        m_FindControl.SearchForPrevious += m_FindControl_SearchBackward;
        m_FindControl.SearchForNext += m_FindControl_SearchForward;
        // 
        // m_CopyScriptButton
        // 
        m_CopyScriptButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_CopyScriptButton.BackColor = SystemColors.Control;
        m_CopyScriptButton.Location = new Point(653, 5);
        m_CopyScriptButton.Name = "m_CopyScriptButton";
        m_CopyScriptButton.Size = new Size(193, 23);
        m_CopyScriptButton.TabIndex = 4;
        m_CopyScriptButton.Text = "C&opy Script to Clipboard";
        m_CopyScriptButton.TextImageRelation = TextImageRelation.ImageBeforeText;
        m_CopyScriptButton.UseVisualStyleBackColor = true;
        m_CopyScriptButton.Click += m_CopyScriptButton_Click;
        // 
        // tabSummary
        // 
        tabSummary.Controls.Add(m_SummaryDetailsGridView);
        tabSummary.Controls.Add(m_SummaryGroupsGridView);
        tabSummary.Controls.Add(m_SummaryTopBorder);
        tabSummary.Controls.Add(m_SummaryTopPanel);
        tabSummary.Location = new Point(4, 22);
        tabSummary.Name = "tabSummary";
        tabSummary.Padding = new Padding(3);
        tabSummary.Size = new Size(856, 328);
        tabSummary.TabIndex = 1;
        tabSummary.Text = "Summary";
        tabSummary.UseVisualStyleBackColor = true;
        // 
        // m_SummaryDetailsGridView
        // 
        m_SummaryDetailsGridView.AllowUserToAddRows = false;
        m_SummaryDetailsGridView.AllowUserToDeleteRows = false;
        m_SummaryDetailsGridView.AllowUserToResizeColumns = false;
        m_SummaryDetailsGridView.AllowUserToResizeRows = false;
        m_SummaryDetailsGridView.BackgroundColor = SystemColors.Window;
        m_SummaryDetailsGridView.BorderStyle = BorderStyle.Fixed3D;
        m_SummaryDetailsGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
        m_SummaryDetailsGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        m_SummaryDetailsGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
        dataGridViewCellStyle2.BackColor = SystemColors.Window;
        dataGridViewCellStyle2.Font = new Font("Tahoma", 8.25F);
        dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
        dataGridViewCellStyle2.SelectionBackColor = SystemColors.Window;
        dataGridViewCellStyle2.SelectionForeColor = SystemColors.ControlText;
        dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
        m_SummaryDetailsGridView.DefaultCellStyle = dataGridViewCellStyle2;
        m_SummaryDetailsGridView.Dock = DockStyle.Fill;
        m_SummaryDetailsGridView.Location = new Point(243, 40);
        m_SummaryDetailsGridView.MultiSelect = false;
        m_SummaryDetailsGridView.Name = "m_SummaryDetailsGridView";
        m_SummaryDetailsGridView.ReadOnly = true;
        m_SummaryDetailsGridView.RowHeadersVisible = false;
        m_SummaryDetailsGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        m_SummaryDetailsGridView.Size = new Size(610, 285);
        m_SummaryDetailsGridView.StandardTab = true;
        m_SummaryDetailsGridView.SetSummaryGridView(null);
        m_SummaryDetailsGridView.TabIndex = 5;
        m_SummaryDetailsGridView.Scroll += m_SummaryGroupsGridView_Scroll;
        m_SummaryDetailsGridView.Resize += m_SummaryDetailsGridView_Resize;
        // 
        // m_SummaryGroupsGridView
        // 
        m_SummaryGroupsGridView.AllowUserToAddRows = false;
        m_SummaryGroupsGridView.AllowUserToDeleteRows = false;
        m_SummaryGroupsGridView.AllowUserToResizeColumns = false;
        m_SummaryGroupsGridView.AllowUserToResizeRows = false;
        m_SummaryGroupsGridView.BackgroundColor = SystemColors.Window;
        m_SummaryGroupsGridView.BorderStyle = BorderStyle.Fixed3D;
        m_SummaryGroupsGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
        m_SummaryGroupsGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        m_SummaryGroupsGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        m_SummaryGroupsGridView.Dock = DockStyle.Left;
        m_SummaryGroupsGridView.Location = new Point(3, 40);
        m_SummaryGroupsGridView.Margin = new Padding(2, 3, 3, 3);
        m_SummaryGroupsGridView.MultiSelect = false;
        m_SummaryGroupsGridView.Name = "m_SummaryGroupsGridView";
        m_SummaryGroupsGridView.ReadOnly = true;
        m_SummaryGroupsGridView.RowHeadersVisible = false;
        m_SummaryGroupsGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        m_SummaryGroupsGridView.Size = new Size(240, 285);
        m_SummaryGroupsGridView.StandardTab = true;
        m_SummaryGroupsGridView.SetSummaryGroups(null);
        m_SummaryGroupsGridView.TabIndex = 4;
        m_SummaryGroupsGridView.Scroll += m_SummaryGroupsGridView_Scroll;
        // 
        // m_SummaryTopBorder
        // 
        m_SummaryTopBorder.BackColor = SystemColors.ActiveBorder;
        m_SummaryTopBorder.Dock = DockStyle.Top;
        m_SummaryTopBorder.Location = new Point(3, 39);
        m_SummaryTopBorder.Name = "m_SummaryTopBorder";
        m_SummaryTopBorder.Size = new Size(850, 1);
        m_SummaryTopBorder.TabIndex = 1;
        // 
        // m_SummaryTopPanel
        // 
        m_SummaryTopPanel.BackColor = Color.Transparent;
        m_SummaryTopPanel.Controls.Add(m_ViewByLabel);
        m_SummaryTopPanel.Controls.Add(m_ViewByComboBox);
        m_SummaryTopPanel.Controls.Add(m_CopyActionsBtn);
        m_SummaryTopPanel.Dock = DockStyle.Top;
        m_SummaryTopPanel.Location = new Point(3, 3);
        m_SummaryTopPanel.Name = "m_SummaryTopPanel";
        m_SummaryTopPanel.Size = new Size(850, 36);
        m_SummaryTopPanel.TabIndex = 0;
        // 
        // m_ViewByLabel
        // 
        m_ViewByLabel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_ViewByLabel.AutoSize = true;
        m_ViewByLabel.Location = new Point(448, 11);
        m_ViewByLabel.Name = "m_ViewByLabel";
        m_ViewByLabel.Size = new Size(48, 13);
        m_ViewByLabel.TabIndex = 1;
        m_ViewByLabel.Text = "&View by:";
        // 
        // m_ViewByComboBox
        // 
        m_ViewByComboBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_ViewByComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        m_ViewByComboBox.FormattingEnabled = true;
        m_ViewByComboBox.Location = new Point(501, 6);
        m_ViewByComboBox.Name = "m_ViewByComboBox";
        m_ViewByComboBox.Size = new Size(146, 21);
        m_ViewByComboBox.TabIndex = 2;
        m_ViewByComboBox.SelectedIndexChanged += m_ViewByComboBox_SelectedIndexChanged;
        // 
        // m_CopyActionsBtn
        // 
        m_CopyActionsBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_CopyActionsBtn.Location = new Point(653, 5);
        m_CopyActionsBtn.Name = "m_CopyActionsBtn";
        m_CopyActionsBtn.Size = new Size(193, 23);
        m_CopyActionsBtn.TabIndex = 3;
        m_CopyActionsBtn.Text = "C&opy Modifications to Clipboard";
        m_CopyActionsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
        m_CopyActionsBtn.UseVisualStyleBackColor = true;
        m_CopyActionsBtn.Click += m_CopyActionsBtn_Click;
        // 
        // tabWarnings
        // 
        tabWarnings.Controls.Add(m_WarningsTopBorder);
        tabWarnings.Controls.Add(grdWarnings);
        tabWarnings.Controls.Add(m_WarningsTopPanel);
        tabWarnings.Location = new Point(4, 22);
        tabWarnings.Name = "tabWarnings";
        tabWarnings.Padding = new Padding(3);
        tabWarnings.Size = new Size(856, 328);
        tabWarnings.TabIndex = 2;
        tabWarnings.Text = "Warnings";
        tabWarnings.UseVisualStyleBackColor = true;
        // 
        // m_WarningsTopBorder
        // 
        m_WarningsTopBorder.BackColor = SystemColors.ActiveBorder;
        m_WarningsTopBorder.Dock = DockStyle.Top;
        m_WarningsTopBorder.Location = new Point(3, 39);
        m_WarningsTopBorder.Name = "m_WarningsTopBorder";
        m_WarningsTopBorder.Size = new Size(850, 1);
        m_WarningsTopBorder.TabIndex = 2;
        // 
        // grdWarnings
        // 
        grdWarnings.Dock = DockStyle.Fill;
        grdWarnings.EmbeddedNavigator.Name = "";
        grdWarnings.Font = new Font("Tahoma", (float)6F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        grdWarnings.Location = new Point(3, 39);
        grdWarnings.MainView = grdWarningsView;
        grdWarnings.Name = "m_WarningsGrid";
        grdWarnings.RepositoryItems.AddRange(new RepositoryItem[] { repositoryItemTextEdit1, repositoryItemMemoEdit1 });
        grdWarnings.Size = new Size(850, 286);
        grdWarnings.TabIndex = 2;
        grdWarnings.ViewCollection.AddRange(new BaseView[] { grdWarningsView });
        // 
        // grdWarningsView
        // 
        grdWarningsView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
        grdWarningsView.Columns.AddRange(new GridColumn[] { m_WarningsGridColumn });
        grdWarningsView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
        grdWarningsView.GridControl = grdWarnings;
        grdWarningsView.Name = "m_WarningsView";
        grdWarningsView.OptionsBehavior.Editable = false;
        grdWarningsView.OptionsCustomization.AllowFilter = false;
        grdWarningsView.OptionsHint.ShowColumnHeaderHints = false;
        grdWarningsView.OptionsNavigation.UseTabKey = false;
        grdWarningsView.OptionsSelection.EnableAppearanceFocusedCell = false;
        grdWarningsView.OptionsSelection.EnableAppearanceFocusedRow = false;
        grdWarningsView.OptionsView.RowAutoHeight = true;
        grdWarningsView.OptionsView.ShowColumnHeaders = false;
        grdWarningsView.OptionsView.ShowGroupPanel = false;
        grdWarningsView.OptionsView.ShowIndicator = false;
        grdWarningsView.OptionsView.ShowVertLines = false;
        grdWarningsView.RowHeight = 65;
        grdWarningsView.SortInfo.AddRange(new GridColumnSortInfo[] { new GridColumnSortInfo(m_WarningsGridColumn, DevExpress.Data.ColumnSortOrder.Ascending) });
        grdWarningsView.CustomColumnDisplayText += warningsView_CustomColumnDisplayText;
        grdWarningsView.CustomDrawCell += grdWarningsView_CustomDrawCell;
        grdWarningsView.CustomColumnSort += grdWarningsView_CustomColumnSort;
        // 
        // m_WarningsGridColumn
        // 
        m_WarningsGridColumn.Caption = "Warning";
        m_WarningsGridColumn.ColumnEdit = repositoryItemMemoEdit1;
        m_WarningsGridColumn.FieldName = "Text";
        m_WarningsGridColumn.Name = "m_WarningsGridColumn";
        m_WarningsGridColumn.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
        m_WarningsGridColumn.UnboundType = DevExpress.Data.UnboundColumnType.String;
        m_WarningsGridColumn.Visible = true;
        m_WarningsGridColumn.VisibleIndex = 0;
        // 
        // repositoryItemMemoEdit1
        // 
        repositoryItemMemoEdit1.Appearance.Options.UseTextOptions = true;
        repositoryItemMemoEdit1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
        repositoryItemMemoEdit1.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
        repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
        // 
        // repositoryItemTextEdit1
        // 
        repositoryItemTextEdit1.Appearance.Options.UseTextOptions = true;
        repositoryItemTextEdit1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
        repositoryItemTextEdit1.AutoHeight = false;
        repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
        // 
        // m_WarningsTopPanel
        // 
        m_WarningsTopPanel.BackColor = Color.Transparent;
        m_WarningsTopPanel.Controls.Add(m_WarningsDesc);
        m_WarningsTopPanel.Controls.Add(m_CopyWarningsBtn);
        m_WarningsTopPanel.Dock = DockStyle.Top;
        m_WarningsTopPanel.Location = new Point(3, 3);
        m_WarningsTopPanel.Name = "m_WarningsTopPanel";
        m_WarningsTopPanel.Size = new Size(850, 36);
        m_WarningsTopPanel.TabIndex = 0;
        // 
        // m_WarningsDesc
        // 
        m_WarningsDesc.AutoSize = true;
        m_WarningsDesc.Location = new Point(8, 10);
        m_WarningsDesc.Name = "m_WarningsDesc";
        m_WarningsDesc.Size = new Size(233, 13);
        m_WarningsDesc.TabIndex = 1;
        m_WarningsDesc.Text = "The warnings that apply to the synchronization";
        // 
        // m_CopyWarningsBtn
        // 
        m_CopyWarningsBtn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
        m_CopyWarningsBtn.Location = new Point(653, 5);
        m_CopyWarningsBtn.Name = "m_CopyWarningsBtn";
        m_CopyWarningsBtn.Size = new Size(193, 23);
        m_CopyWarningsBtn.TabIndex = 1;
        m_CopyWarningsBtn.Text = "C&opy Warnings to Clipboard";
        m_CopyWarningsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
        m_CopyWarningsBtn.UseVisualStyleBackColor = true;
        m_CopyWarningsBtn.Click += m_CopyWarningsBtn_Click;
        // 
        // SyncReviewPage
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(m_TabControl);
        Controls.Add(m_ObjectNumberLabel);
        Controls.Add(m_ObjectNumber);
        Margin = new Padding(4);
        Name = "SyncReviewPage";
        SyncStepOverview = "Review script";
        Text = "Review Script";
        Controls.SetChildIndex(m_ObjectNumber, 0);
        Controls.SetChildIndex(m_ObjectNumberLabel, 0);
        Controls.SetChildIndex(m_TabControl, 0);
        m_TabControl.ResumeLayout(false);
        tabFolderFiles.ResumeLayout(false);
        ((ISupportInitialize)m_FilesDataGrid).EndInit();
        m_FilesTopPanel.ResumeLayout(false);
        m_FilesTopPanel.PerformLayout();
        tabSyncScript.ResumeLayout(false);
        m_SyncScriptTopPanel.ResumeLayout(false);
        tabSummary.ResumeLayout(false);
        ((ISupportInitialize)m_SummaryDetailsGridView).EndInit();
        ((ISupportInitialize)m_SummaryGroupsGridView).EndInit();
        m_SummaryTopPanel.ResumeLayout(false);
        m_SummaryTopPanel.PerformLayout();
        tabWarnings.ResumeLayout(false);
        ((ISupportInitialize)grdWarnings).EndInit();
        ((ISupportInitialize)grdWarningsView).EndInit();
        ((ISupportInitialize)repositoryItemMemoEdit1).EndInit();
        ((ISupportInitialize)repositoryItemTextEdit1).EndInit();
        m_WarningsTopPanel.ResumeLayout(false);
        m_WarningsTopPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();

    }
    #endregion

    /// <summary>
    /// Combo entry for a SummaryGroupBy value. Value equality lets DoPopulationWork compare a fresh
    /// instance with the current selection. ToString gives the enum's name, with a spaced label for
    /// ModificationInOrder.
    /// </summary>
    private sealed class SummaryGroupByItem : IEquatable<SummaryGroupByItem>
    {
        private readonly SummaryGroupBy m_GroupBy;

        public SummaryGroupByItem(SummaryGroupBy groupBy)
        {
            m_GroupBy = groupBy;
        }

        public SummaryGroupBy GetGroupBy()
        {
            return m_GroupBy;
        }

        public bool Equals(SummaryGroupByItem other)
        {
            return m_GroupBy == other.m_GroupBy;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SummaryGroupByItem;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            return m_GroupBy.GetHashCode();
        }

        public override string ToString()
        {
            if (m_GroupBy == SummaryGroupBy.ModificationInOrder)
                return "Modification (in order)";
            return m_GroupBy.ToString();
        }
    }

    /// <summary>
    /// Orders warnings by severity sort index, so the most severe come first. Ties are broken by
    /// database object, then by MessageTypeID, then by message text. The grid's custom sort and the
    /// copy button both use it, so the two orders agree.
    /// </summary>
    private sealed class MessageComparer : IComparer<Message>
    {
        public int Compare(Message x, Message y)
        {
            return CompareMessages(x, y);
        }

        public static int CompareMessages(Message x, Message y)
        {
            int xSeverity = UsefulFunctions.GetSortIndexForWarningSeverity(x.WarningSeverity);
            int ySeverity = UsefulFunctions.GetSortIndexForWarningSeverity(y.WarningSeverity);
            int result = xSeverity.CompareTo(ySeverity);
            if (result != 0)
                return result;

            result = UsefulFunctions.DatabaseObjectComparer.StaticCompare(x.DatabaseObject, y.DatabaseObject);
            if (result != 0)
                return result;

            result = x.MessageTypeID.CompareTo(y.MessageTypeID);
            if (result != 0)
                return result;

            return x.Text.CompareTo(y.Text);
        }
    }

    /// <summary>
    /// Combo entry pairing a display name with a ScriptEncodingType. ToString supplies the text the
    /// combo shows.
    /// </summary>
    internal class EncodingItem
    {
        internal string DisplayName;
        internal ScriptEncodingType EncodingType;

        internal EncodingItem(string name, ScriptEncodingType type)
        {
            DisplayName = name;
            EncodingType = type;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    private Panel m_WarningsTopBorder;
    /// <summary>
    /// Its DataSource is set in DoPopulationWork to the combined List&lt;Message&gt; of warnings.
    /// </summary>
    private GridControl grdWarnings;
    private ComboBox m_ScriptEncodingType;
    private Label m_ScriptEncodingType_Label;
    private SafeGridView grdWarningsView;
    private RepositoryItemTextEdit repositoryItemTextEdit1;
    private GridColumn m_WarningsGridColumn;
    private RepositoryItemMemoEdit repositoryItemMemoEdit1;
    private SummaryMessageGrid m_SummaryDetailsGridView;
    private SummaryGroupGrid m_SummaryGroupsGridView;
    private Panel m_WarningsTopPanel;
    private Button m_CopyWarningsBtn;
    private Label m_FilesDesc;
    private Label m_WarningsDesc;
    private DataGridView m_FilesDataGrid;
    private Button m_CopyFilesBtn;
}
