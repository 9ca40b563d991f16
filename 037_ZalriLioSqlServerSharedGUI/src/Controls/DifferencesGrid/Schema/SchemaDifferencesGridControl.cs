/*
 * Shows the schema objects that differ between two comparison sources in a DevExpress grid, with
 * one check box per object to include it in deployment, and with optional grouping by difference
 * state or by object type. InitializeDataSources wraps the incoming difference rows in a
 * BindableSchemaRows list and binds it. AddColumns builds a mirrored layout of left-side columns,
 * a central include column and right-side columns. The inherited grid machinery then calls the
 * overrides here for sorting, drawing, tooltips, context menus, counts and inclusion changes.
 * Inclusion changes update the row, the injected selection service and the event aggregator
 * together. Members that read the bound list assume InitializeDataSources has already run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Honeycomb.Winforms.ScreenResolution;
using ZalriLio.SqlServer.SharedGUI.Colors;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GroupingImages;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Services;
using SchemaDifferenceType = ZalriLio.Compare.CommonUI.Shared.Model.Schema.SchemaDifferenceType;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid.Schema
{
    /// <summary>
    /// Grid control for schema differences; it also listens for SynchronizationDirectionChanged
    /// because deletions, red text and icons all depend on the current direction.
    /// </summary>
    public class SchemaDifferencesGridControl : BaseObjectGridControl<BindableSchemaRow>,
                                                IListener<SynchronizationDirectionChanged>
    {
        /// <summary>
        /// Captured once when the type is first used, so the case-insensitive ordering in
        /// CompareRows follows the culture that was current at that moment.
        /// </summary>
        private static readonly System.Globalization.CompareInfo s_CompareCultureInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
        /// <summary>
        /// One context menu serves data rows, group rows and multi-row selections; ShowMenu resets
        /// the visibility of its items and ShowActionMenu resets their text each time it opens.
        /// </summary>
        private ContextMenu m_ActionsMenu;
        private MenuItem m_CollapseAllGroups;
        private MenuItem m_CollapseSeparator;
        private MenuItem m_ExpandAllGroups;
        private GridColumn m_LeftLastModifiedColumn;
        private GridColumn m_LeftObjectNameColumn;
        private GridColumn m_LeftOwnerColumn;
        private MenuItem m_MenuItemExcludeAll;
        private MenuItem m_MenuItemIncludeAll;
        private GridColumn m_ObjectTypeColumn;
        private RepositoryItemCheckEdit m_RepositoryItemCheckEdit;
        private GridColumn m_RightLastModifiedColumn;
        private GridColumn m_RightObjectNameColumn;
        private GridColumn m_RightOwnerColumn;
        /// <summary>
        /// The bound list of rows. It stays null until InitializeDataSources runs, and each later
        /// call replaces it with a new list.
        /// </summary>
        private BindableSchemaRows m_SchemaDifferencesList;
        private GridColumn m_ToSynchronizeColumn;
        private MenuItem m_ViewObjectDeployment;

        /// <summary>
        /// Registers this instance with the forwarder from the object factory so other code can
        /// reach the grid, then builds the menus and hooks the view's popup and column-width
        /// events. Columns are created later, in AddColumns.
        /// </summary>
        public SchemaDifferencesGridControl()
        {
            ObjectFactory.Get<DifferencesGridControlForwarder>().DifferencesGridControl = this;
            InitializeMenus();
            m_CustomGridView.PopupMenuShowing += ShowMenu;
            m_CustomGridView.ColumnWidthChanged += CustomGridView_ColumnWidthChanged;
        }

        /// <summary>
        /// Filled by Ninject property injection after construction and hidden from the designer. It
        /// must be set before any inclusion change runs, because HandleInclusionExclusion and
        /// SelectAllNoneEx call it directly.
        /// </summary>
        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISchemaSelectionsService SchemaSelectionsService { get; set; }

        /// <summary>
        /// Reports false while no data is bound instead of throwing.
        /// </summary>
        public override bool IsDifferenceSelected => m_SchemaDifferencesList != null && m_SchemaDifferencesList.IsDifferenceSelected;

        protected override bool UseGroupingCheckBoxes => true;

        protected override GridColumn HeaderCheckBoxColumn => m_ToSynchronizeColumn;

        /// <summary>
        /// The group-row centre area is as wide as the include column, so the group check box lines
        /// up with the row check boxes below it.
        /// </summary>
        protected override int GroupRowCenterWidth => m_ToSynchronizeColumn.VisibleWidth;

        protected override IFilterableDataBinding FilterableDataBinding => m_SchemaDifferencesList;

        /// <summary>
        /// The direction decides which rows count as drops, which names turn red and where the
        /// delete icon goes, so a full repaint is enough; no data changes.
        /// </summary>
        public void OnNext(SynchronizationDirectionChanged message)
        {
            Refresh();
        }

        /// <summary>
        /// Lazy query over the bound list that reads each row's Include flag at enumeration time,
        /// so each enumeration reflects the current state.
        /// </summary>
        public override IEnumerable<IDifferenceRow> GetIncludedDifferences()
        {
            return m_SchemaDifferencesList.Where(row => row.Include).Select(row => row.DifferenceRow);
        }

        /// <summary>
        /// The Index values repeat the AddRange order. A MenuItem whose text is "-" renders as a
        /// separator line in WinForms.
        /// </summary>
        protected void InitializeMenus()
        {
            m_ActionsMenu = new ContextMenu();
            m_MenuItemIncludeAll = new MenuItem();
            m_MenuItemExcludeAll = new MenuItem();
            m_CollapseSeparator = new MenuItem();
            m_ExpandAllGroups = new MenuItem();
            m_CollapseAllGroups = new MenuItem();
            m_ViewObjectDeployment = new MenuItem();

            m_ActionsMenu.MenuItems.AddRange(new[] {
                m_MenuItemIncludeAll,
                m_MenuItemExcludeAll,
                m_CollapseSeparator,
                m_ExpandAllGroups,
                m_CollapseAllGroups,
                m_ViewObjectDeployment
            });
            m_MenuItemIncludeAll.Index = 0;
            m_MenuItemIncludeAll.Text = "&Include all objects in this group";
            m_MenuItemIncludeAll.Click += m_MenuItemIncludeAll_Click;
            m_MenuItemExcludeAll.Index = 1;
            m_MenuItemExcludeAll.Text = "&Exclude all objects in this group";
            m_MenuItemExcludeAll.Click += m_MenuItemExcludeAll_Click;
            m_CollapseSeparator.Index = 2;
            m_CollapseSeparator.Text = "-";
            m_ExpandAllGroups.Index = 3;
            m_ExpandAllGroups.Text = "E&xpand all";
            m_ExpandAllGroups.Click += ExpandAllGroups;
            m_CollapseAllGroups.Index = 4;
            m_CollapseAllGroups.Text = "&Collapse all";
            m_CollapseAllGroups.Click += CollapseAllGroups;
            m_ViewObjectDeployment.Index = 5;
            m_ViewObjectDeployment.Text = "&View object deployment script";
            m_ViewObjectDeployment.Click += ViewObjectDeployment;
        }

        /// <summary>
        /// Uses the row handle stored by the group-mode ShowActionMenu. If that handle is a group
        /// row, GetRow yields no BindableSchemaRow and nothing opens.
        /// </summary>
        protected void ViewObjectDeployment(object sender, EventArgs e)
        {
            if (!(m_CustomGridView.GetRow(m_ActionMenuRowHandle) is BindableSchemaRow gridRow)) return;
            ObjectSyncScriptFormLauncher.DisplayObjectSyncScriptForm(gridRow.DifferenceRow);
        }

        /// <summary>
        /// Replaces the grid's built-in menu (e.Allow is set to false) with m_ActionsMenu, and only
        /// for the row menu type. Everything is made visible first and then trimmed. Group rows
        /// lose the script item. Data rows lose expand and collapse. Multi-row selections or
        /// identical rows also lose the separator and the script item.
        /// </summary>
        protected override void ShowMenu(object sender, PopupMenuShowingEventArgs e)
        {
            var hitTest = e.HitInfo;
            e.Allow = false;

            if (e.MenuType != GridMenuType.Row) return;

            var row = hitTest.RowHandle;
            m_MenuItemExcludeAll.Visible =
                m_MenuItemIncludeAll.Visible =
                m_CollapseAllGroups.Visible =
                m_ExpandAllGroups.Visible =
                m_ViewObjectDeployment.Visible =
                m_CollapseSeparator.Visible = true;

            if (m_CustomGridView.IsGroupRow(row))
            {
                m_ViewObjectDeployment.Visible = false;
            }
            else
            {
                m_CollapseAllGroups.Visible = false;
                m_ExpandAllGroups.Visible = false;
                if (MultipleRowsSelected() || IsEqualRow(e))
                {
                    m_CollapseSeparator.Visible = false;
                    m_ViewObjectDeployment.Visible = false;
                }
            }

            // A valid selection opens the menu in selection mode, where include and exclude act on
            // the selected rows rather than on a group.
            if (IsValidSelection(row))
            {
                ShowActionMenu(e.Point);
                return;
            }

            // A data row maps to its parent group handle and a group row keeps its own handle.
            // Data handles are non-negative and group handles negative in DevExpress, so a
            // non-negative result here means no group to act on.
            var groupRow = row >= 0 ? m_CustomGridView.GetParentRowHandle(row) : row;

            if (groupRow >= 0)
                return;

            // The identical group has nothing to include, so include and exclude are hidden. A
            // data row inside that group gets no menu at all. The group row itself still gets
            // expand and collapse. This is skipped while find is active.
            if (groupRow != GridControl.InvalidRowHandle && !IsFindActive && IsEqualGroupingRow(m_CustomGridView.GetGroupRowValue(groupRow)))
            {
                m_MenuItemExcludeAll.Visible = m_MenuItemIncludeAll.Visible = false;
                m_CollapseSeparator.Visible = m_ViewObjectDeployment.Visible;
                if (row >= 0)
                {
                    return;
                }
            }

            // Group mode records both handles for the click handlers; an InvalidRowHandle group
            // switches the menu text to whole-grid wording.
            ShowActionMenu(e.Point, row, groupRow);
        }

        /// <summary>
        /// Each call builds a new list from the view model and discards the previous one, so
        /// earlier Include flags set on the old list are not carried over.
        /// </summary>
        protected override void InitializeDataSources(IEnumerable<IDifferenceRow> viewModel)
        {
            m_SchemaDifferencesList = new BindableSchemaRows();
            m_SchemaDifferencesList.AddRows(viewModel);

            // The inherited PreventDifferencesGridShowing flag is raised only for the duration of
            // the DataSource assignment and lowered right after.
            PreventDifferencesGridShowing = true;
            m_CustomGrid.DataSource = m_SchemaDifferencesList;
            PreventDifferencesGridShowing = false;
        }

        /// <summary>
        /// The Tag values set below are the keys that GetTooltipControlInfo, CompareRows and
        /// CustomDrawCell switch on, so changing a Tag also means changing those switches. The
        /// last-modified columns use the tags "LModified"/"RModified", which differ from their
        /// field names.
        /// </summary>
        protected override void AddColumns()
        {
            m_GroupingColumn.Caption = "State";
            m_GroupingColumn.FieldName = "DifferenceType";
            m_GroupingColumn.Name = "m_GroupingColumn";
            m_GroupingColumn.OptionsColumn.AllowEdit = false;
            m_GroupingColumn.OptionsFilter.AllowFilter = false;
            m_GroupingColumn.Tag = "DiffState";
            m_GroupingColumn.Width = 116;
            // BeginInit is paired with EndInit near the end of this method, so editor properties
            // set in between are applied together.
            m_RepositoryItemCheckEdit = new RepositoryItemCheckEdit();
            m_RepositoryItemCheckEdit.BeginInit();
            m_ObjectTypeColumn = new GridColumn();
            m_ObjectTypeColumn.AppearanceCell.Options.UseTextOptions = true;
            m_ObjectTypeColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            m_ObjectTypeColumn.Caption = "Type";
            m_ObjectTypeColumn.FieldName = "ObjectTypeName";
            m_ObjectTypeColumn.MinWidth = 80;
            m_ObjectTypeColumn.Name = "m_ObjectTypeColumn";
            m_ObjectTypeColumn.OptionsColumn.AllowEdit = false;
            m_ObjectTypeColumn.OptionsColumn.AllowMove = false;
            m_ObjectTypeColumn.OptionsColumn.AllowSize = true;
            m_ObjectTypeColumn.OptionsColumn.FixedWidth = true;
            m_ObjectTypeColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_ObjectTypeColumn.OptionsFilter.AllowFilter = false;
            // Custom sort mode makes the grid ask CompareRows for every comparison on this column
            // instead of comparing the displayed values.
            m_ObjectTypeColumn.SortMode = ColumnSortMode.Custom;
            m_ObjectTypeColumn.Tag = "ObjectTypeName";
            m_ObjectTypeColumn.Visible = true;
            // Visible order is type 0, left modified 1, left owner 2, left name 3, include 4,
            // right name 5, right owner 6, right modified 7. The left side therefore mirrors the
            // right around the central include column.
            m_ObjectTypeColumn.VisibleIndex = 0;
            m_LeftLastModifiedColumn = new GridColumn();
            m_LeftLastModifiedColumn.AppearanceCell.Options.UseTextOptions = true;
            m_LeftLastModifiedColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftLastModifiedColumn.AppearanceHeader.Options.UseTextOptions = true;
            m_LeftLastModifiedColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftLastModifiedColumn.Caption = "Last modified";
            m_LeftLastModifiedColumn.FieldName = "LLastModified";
            m_LeftLastModifiedColumn.Name = "m_LeftLastModifiedColumn";
            m_LeftLastModifiedColumn.OptionsColumn.AllowEdit = false;
            m_LeftLastModifiedColumn.OptionsColumn.AllowMove = false;
            m_LeftLastModifiedColumn.OptionsColumn.AllowSize = true;
            m_LeftLastModifiedColumn.OptionsColumn.FixedWidth = true;
            m_LeftLastModifiedColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_LeftLastModifiedColumn.OptionsFilter.AllowFilter = false;
            m_LeftLastModifiedColumn.SortMode = ColumnSortMode.Custom;
            m_LeftLastModifiedColumn.Tag = "LModified";
            m_LeftLastModifiedColumn.Visible = true;
            m_LeftLastModifiedColumn.VisibleIndex = 1;
            m_LeftLastModifiedColumn.Width = 100;
            m_LeftOwnerColumn = new GridColumn();
            m_LeftOwnerColumn.AppearanceCell.Options.UseTextOptions = true;
            m_LeftOwnerColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftOwnerColumn.AppearanceHeader.Options.UseTextOptions = true;
            m_LeftOwnerColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftOwnerColumn.Caption = "Owner ";
            m_LeftOwnerColumn.FieldName = "LOwner";
            m_LeftOwnerColumn.Name = "m_LeftOwnerColumn";
            m_LeftOwnerColumn.OptionsColumn.AllowEdit = false;
            m_LeftOwnerColumn.OptionsColumn.AllowMove = false;
            m_LeftOwnerColumn.OptionsColumn.AllowSize = true;
            m_LeftOwnerColumn.OptionsColumn.FixedWidth = true;
            m_LeftOwnerColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_LeftOwnerColumn.OptionsFilter.AllowFilter = false;
            m_LeftOwnerColumn.SortMode = ColumnSortMode.Custom;
            m_LeftOwnerColumn.Tag = "LOwner";
            m_LeftOwnerColumn.Visible = true;
            m_LeftOwnerColumn.VisibleIndex = 2;
            m_LeftOwnerColumn.Width = 100;
            m_LeftObjectNameColumn = new GridColumn();
            m_LeftObjectNameColumn.AppearanceCell.Options.UseTextOptions = true;
            m_LeftObjectNameColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftObjectNameColumn.AppearanceHeader.Options.UseTextOptions = true;
            m_LeftObjectNameColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            m_LeftObjectNameColumn.Caption = "Object name";
            m_LeftObjectNameColumn.FieldName = "LName";
            m_LeftObjectNameColumn.Name = "m_LeftObjectNameColumn";
            m_LeftObjectNameColumn.OptionsColumn.AllowEdit = false;
            m_LeftObjectNameColumn.OptionsColumn.AllowMove = false;
            // Users cannot resize the left name column, because ResizeColumnsForCentreLine sets
            // its width so the include column stays centred.
            m_LeftObjectNameColumn.OptionsColumn.AllowSize = false;
            m_LeftObjectNameColumn.OptionsColumn.FixedWidth = true;
            m_LeftObjectNameColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_LeftObjectNameColumn.OptionsFilter.AllowFilter = false;
            m_LeftObjectNameColumn.SortMode = ColumnSortMode.Custom;
            m_LeftObjectNameColumn.Tag = "LName";
            m_LeftObjectNameColumn.Visible = true;
            m_LeftObjectNameColumn.VisibleIndex = 3;
            m_LeftObjectNameColumn.Width = 215;
            m_ToSynchronizeColumn = new GridColumn();
            m_ToSynchronizeColumn.AppearanceCell.Options.UseTextOptions = true;
            m_ToSynchronizeColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;
            m_ToSynchronizeColumn.AppearanceHeader.Options.UseTextOptions = true;
            m_ToSynchronizeColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            m_ToSynchronizeColumn.ColumnEdit = m_RepositoryItemCheckEdit;
            m_ToSynchronizeColumn.FieldName = "Include";
            m_ToSynchronizeColumn.Name = "m_ToSynchronizeColumn";
            // The check editor is not editable. Include values change through
            // HandleInclusionExclusion, SetSelectedState and SelectAllNoneEx, and are drawn by
            // CustomDrawInclude.
            m_ToSynchronizeColumn.OptionsColumn.AllowEdit = false;
            m_ToSynchronizeColumn.OptionsColumn.AllowMove = false;
            m_ToSynchronizeColumn.OptionsColumn.AllowSize = false;
            m_ToSynchronizeColumn.OptionsColumn.AllowSort = DefaultBoolean.True;
            m_ToSynchronizeColumn.OptionsColumn.FixedWidth = true;
            m_ToSynchronizeColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_ToSynchronizeColumn.OptionsFilter.AllowFilter = false;
            m_ToSynchronizeColumn.SortMode = ColumnSortMode.Custom;
            m_ToSynchronizeColumn.Tag = "Include";
            m_ToSynchronizeColumn.Visible = true;
            m_ToSynchronizeColumn.VisibleIndex = 4;
            m_ToSynchronizeColumn.Width = 80;
            // Grayed (indeterminate) values are allowed and draw the warning image instead of a
            // plain grey check.
            m_RepositoryItemCheckEdit.AllowGrayed = true;
            m_RepositoryItemCheckEdit.AutoHeight = false;
            m_RepositoryItemCheckEdit.Name = "m_RepositoryItemCheckEdit";
            m_RepositoryItemCheckEdit.PictureGrayed = Properties.Resources.warning_16x16;
            m_RightObjectNameColumn = new GridColumn();
            m_RightObjectNameColumn.AppearanceCell.Options.UseTextOptions = true;
            m_RightObjectNameColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            m_RightObjectNameColumn.Caption = "Object name";
            m_RightObjectNameColumn.FieldName = "RName";
            m_RightObjectNameColumn.Name = "m_RightObjectNameColumn";
            m_RightObjectNameColumn.OptionsColumn.AllowEdit = false;
            m_RightObjectNameColumn.OptionsColumn.AllowMove = false;
            m_RightObjectNameColumn.OptionsColumn.AllowSize = true;
            m_RightObjectNameColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_RightObjectNameColumn.OptionsFilter.AllowFilter = false;
            m_RightObjectNameColumn.SortMode = ColumnSortMode.Custom;
            m_RightObjectNameColumn.Tag = "RName";
            m_RightObjectNameColumn.Visible = true;
            m_RightObjectNameColumn.VisibleIndex = 5;
            m_RightObjectNameColumn.Width = 151;
            m_RightOwnerColumn = new GridColumn();
            m_RightOwnerColumn.AppearanceCell.Options.UseTextOptions = true;
            m_RightOwnerColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;
            m_RightOwnerColumn.Caption = "Owner";
            m_RightOwnerColumn.FieldName = "ROwner";
            m_RightOwnerColumn.Name = "m_RightOwnerColumn";
            m_RightOwnerColumn.OptionsColumn.AllowEdit = false;
            m_RightOwnerColumn.OptionsColumn.AllowMove = false;
            m_RightOwnerColumn.OptionsColumn.AllowSize = true;
            m_RightOwnerColumn.OptionsColumn.FixedWidth = true;
            m_RightOwnerColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_RightOwnerColumn.OptionsFilter.AllowFilter = false;
            m_RightOwnerColumn.SortMode = ColumnSortMode.Custom;
            m_RightOwnerColumn.Tag = "ROwner";
            m_RightOwnerColumn.Visible = true;
            m_RightOwnerColumn.VisibleIndex = 6;
            m_RightOwnerColumn.Width = 100;
            m_RightLastModifiedColumn = new GridColumn();
            m_RightLastModifiedColumn.AppearanceCell.Options.UseTextOptions = true;
            m_RightLastModifiedColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
            m_RightLastModifiedColumn.AppearanceHeader.Options.UseTextOptions = true;
            m_RightLastModifiedColumn.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Far;
            m_RightLastModifiedColumn.Caption = "Last modified";
            m_RightLastModifiedColumn.FieldName = "RLastModified";
            m_RightLastModifiedColumn.Name = "m_RightLastModifiedColumn";
            m_RightLastModifiedColumn.OptionsColumn.AllowEdit = false;
            m_RightLastModifiedColumn.OptionsColumn.AllowMove = false;
            m_RightLastModifiedColumn.OptionsColumn.AllowSize = true;
            m_RightLastModifiedColumn.OptionsColumn.FixedWidth = true;
            m_RightLastModifiedColumn.OptionsColumn.ShowInCustomizationForm = false;
            m_RightLastModifiedColumn.OptionsFilter.AllowFilter = false;
            m_RightLastModifiedColumn.SortMode = ColumnSortMode.Custom;
            m_RightLastModifiedColumn.Tag = "RModified";
            m_RightLastModifiedColumn.Visible = true;
            m_RightLastModifiedColumn.VisibleIndex = 7;
            m_RightLastModifiedColumn.Width = 100;
            m_CustomGridView.BeginInit();
            // The order of this AddRange does not decide display order; the VisibleIndex values
            // set above do.
            m_CustomGridView.Columns.AddRange(new GridColumn[] {
                m_GroupingColumn,
                m_ObjectTypeColumn,
                m_LeftLastModifiedColumn,
                m_LeftOwnerColumn,
                m_LeftObjectNameColumn,
                m_ToSynchronizeColumn,
                m_RightObjectNameColumn,
                m_RightLastModifiedColumn,
                m_RightOwnerColumn
            });
            // Default ordering is by state, then type, then left name, all ascending. Because
            // every column is in Custom sort mode, CompareRows decides each step.
            m_CustomGridView.SortInfo.AddRange(
                new[] { new GridColumnSortInfo(m_GroupingColumn, ColumnSortOrder.Ascending),
                        new GridColumnSortInfo(m_ObjectTypeColumn, ColumnSortOrder.Ascending),
                        new GridColumnSortInfo(m_LeftObjectNameColumn, ColumnSortOrder.Ascending),
                    });
            m_RepositoryItemCheckEdit.EndInit();
            m_CustomGridView.EndInit();
        }

        /// <summary>
        /// A deletion is an object present only in the target. With Forwards the right side is the
        /// target, so RightOnly rows are deletions; Backwards flips this to LeftOnly. This applies
        /// only when grouping by state, where rowData is a SchemaDifferenceType.
        /// </summary>
        protected override bool IsDeletionGroupingRow(object rowData)
        {
            var style = CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Forwards
                ? SchemaDifferenceType.RightOnly
                : SchemaDifferenceType.LeftOnly;
            return GroupingStyle == GroupingColumnPosition.FirstColumn
                   && rowData is SchemaDifferenceType
                   && (SchemaDifferenceType)rowData == style;
        }

        /// <summary>
        /// Schema rows have no ignored group, so no group row is ever treated as one.
        /// </summary>
        protected override bool IsIgnoreGroupingRow(object rowData)
        {
            return false;
        }

        protected override void HandleMouseDown(MouseEventArgs e, GridHitInfo ghi) { }

        protected override bool DoCustomGroupRowWork(object sender, MouseEventArgs e)
        {
            return false;
        }

        protected override void CalculateColumnProperties()
        {
            AdjustColumnVisibility();
        }

        /// <summary>
        /// Walks every bound row once. For example, rows {Equal, Different included, LeftOnly
        /// excluded} give totalIncludingEqual 3, total 2 and selected 1, because Equal rows count
        /// only toward the first figure.
        /// </summary>
        protected override void GetDifferenceCounts(out int total, out int totalIncludingEqual, out int selected)
        {
            total = 0;
            selected = 0;
            totalIncludingEqual = 0;
            foreach (var row in m_SchemaDifferencesList)
            {
                totalIncludingEqual++;
                if (row.DifferenceType == SchemaDifferenceType.Equal)
                {
                    continue;
                }
                total++;
                if (row.Include)
                {
                    selected++;
                }
            }
        }

        /// <summary>
        /// The cast of groupingData must match the grouping style: a SchemaDifferenceType for state
        /// groups, an IObjectTypeDescription for type groups. A mismatch throws
        /// InvalidCastException. Ungrouped and unknown styles leave all three counts at zero.
        /// </summary>
        protected override void GetGroupDifferenceCounts(object groupingData, int groupingStyle, out int total, out int totalIncludingEqual, out int selected)
        {
            total = totalIncludingEqual = selected = 0;
            switch (groupingStyle)
            {
                case GroupingColumnPosition.FirstColumn:
                    // For a state group, selected uses the true flag and total the false flag.
                    // totalIncludingEqual equals total because a state group holds rows of a
                    // single state.
                    selected = m_SchemaDifferencesList.CountItemsInGroup((SchemaDifferenceType)groupingData, true);
                    total = m_SchemaDifferencesList.CountItemsInGroup((SchemaDifferenceType)groupingData, false);
                    totalIncludingEqual = total;
                    break;
                case GroupingColumnPosition.GroupRowOnly:
                    selected = m_SchemaDifferencesList.CountItemsInGroup((IObjectTypeDescription)groupingData, CountMethod.Selected);
                    total = m_SchemaDifferencesList.CountItemsInGroup((IObjectTypeDescription)groupingData, CountMethod.TotalExcludingEquals);
                    totalIncludingEqual = m_SchemaDifferencesList.CountItemsInGroup((IObjectTypeDescription)groupingData, CountMethod.Total);
                    break;
                case GroupingColumnPosition.Ungrouped:
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets every non-Equal row and tells the service about each row, then sends one overall
        /// include/exclude call. Equal rows are skipped, so they keep their flag and are never
        /// reported to the service.
        /// </summary>
        protected override void SelectAllNoneEx(bool include)
        {
            foreach (var row in m_SchemaDifferencesList)
            {
                if (row.DifferenceType == SchemaDifferenceType.Equal)
                {
                    continue;
                }
                row.Include = include;
                SchemaSelectionsService.IncludeExclude((ISchemaDifferenceRow)row.DifferenceRow, include);
            }
            SchemaSelectionsService.IncludeExcludeAll(include);
            OnSelectionChanged();
            EventAggregator.SendMessage(new SelectedItemsChanged());
        }

        /// <summary>
        /// Header tooltips are chosen by column Tag and name the comparison source summaries. A
        /// group row shows a tooltip only when the mouse is inside its check box rectangle.
        /// Anything else, including headers whose Tag is not listed, returns null and so shows no
        /// tooltip.
        /// </summary>
        protected override ToolTipControlInfo GetTooltipControlInfo(GridHitInfo hitInfo)
        {
            if (hitInfo.InColumn)
            {
                string leftdb = CurrentProjectService.LeftComparisonSource.Summary;
                string rightdb = CurrentProjectService.RightComparisonSource.Summary;
                switch ((string)hitInfo.Column.Tag)
                {
                    case "ObjectTypeName":
                        return new ToolTipControlInfo(m_ObjectTypeColumn, "Object type");
                    case "LOwner":
                        return new ToolTipControlInfo(m_LeftOwnerColumn, $"The owner of the object in {leftdb}");
                    case "LName":
                        return new ToolTipControlInfo(m_LeftObjectNameColumn, $"Objects in {leftdb}");
                    case "LModified":
                        return new ToolTipControlInfo(m_LeftLastModifiedColumn, $"Last modification of objects in {leftdb}");
                    case "Include":
                        return new ToolTipControlInfo(m_ToSynchronizeColumn, "Include in deployment");
                    case "ROwner":
                        return new ToolTipControlInfo(m_RightOwnerColumn, $"The owner of the object in {rightdb}");
                    case "RName":
                        return new ToolTipControlInfo(m_RightObjectNameColumn, $"Objects in {rightdb}");
                    case "RModified":
                        return new ToolTipControlInfo(m_RightLastModifiedColumn, $"Last modification of objects in {rightdb}");
                }
            }
            else
            {
                if (m_CustomGridView.IsGroupRow(hitInfo.RowHandle))
                {
                    var checkBoxInfo = GetGroupRowCheckBoxInfo(hitInfo.RowHandle);
                    if (checkBoxInfo.m_Rect.Contains(hitInfo.HitPoint))
                    {
                        return new ToolTipControlInfo(m_CustomGrid, "Include all objects in this group");
                    }
                }
                else if (hitInfo.InRowCell)
                {
                    var row = GetDifference(hitInfo.RowHandle);
                    // A mapping message takes precedence over the normal name-and-action text for
                    // any cell of that row.
                    if (row.DifferenceRow is ISchemaDifferenceRow schemaDifferenceRow)
                    {
                        if (!string.IsNullOrEmpty(schemaDifferenceRow.MappingMessage))
                        {
                            // Uses the left fully qualified name when the object exists on the
                            // left, and the right one otherwise, so one-sided objects still get a
                            // name.
                            var name = schemaDifferenceRow.LExists ?
                                schemaDifferenceRow.LFullyQualifiedName :
                                schemaDifferenceRow.RFullyQualifiedName;
                            return new ToolTipControlInfo(m_CustomGrid,
                                name + Environment.NewLine + schemaDifferenceRow.MappingMessage);
                        }
                    }
                    var value = new List<string> {
                        GetObjectNameForTooltip(hitInfo, row),
                        GetChangeTypeMessage(row)
                    };
                    // Blank parts are dropped before joining. For an Equal row,
                    // GetChangeTypeMessage returns null, so only the object name remains.
                    var info = String.Join(Environment.NewLine, value.Where(x => !string.IsNullOrWhiteSpace(x)));
                    return new ToolTipControlInfo(m_CustomGrid, info);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a negative, zero or positive result for the two source rows, chosen by the
        /// column Tag. Columns not handled here return 0 and keep the grid's existing order.
        /// </summary>
        protected override int CompareRows(CustomColumnSortEventArgs e)
        {
            var fieldName = (string)e.Column.Tag;
            switch (fieldName)
            {
                case "Include":
                    {
                        var left = m_SchemaDifferencesList[e.ListSourceRowIndex1].DifferenceRow as ISchemaDifferenceRow;
                        var right = m_SchemaDifferencesList[e.ListSourceRowIndex2].DifferenceRow as ISchemaDifferenceRow;
                        // Rows whose difference row is not an ISchemaDifferenceRow sort after
                        // schema rows, and two such rows compare equal.
                        if (left == null && right == null)
                        {
                            return 0;
                        }
                        if (left == null)
                        {
                            return 1;
                        }
                        if (right == null)
                        {
                            return -1;
                        }
                        var diff = 0;
                        var includeLeft = (bool)e.Value1;
                        var includeRight = (bool)e.Value2;
                        // Identical rows count as not included whatever their stored value, so
                        // they never sort among the checked rows.
                        if (left.DifferenceType == SchemaDifferenceType.Equal)
                        {
                            includeLeft = false;
                        }
                        if (right.DifferenceType == SchemaDifferenceType.Equal)
                        {
                            includeRight = false;
                        }
                        // Included rows come first. For example, an included LeftOnly row against
                        // an excluded Different row gives -1.
                        if (includeLeft != includeRight)
                        {
                            if (includeLeft)
                            {
                                diff = -1;
                            }
                            if (includeRight)
                            {
                                diff = 1;
                            }
                        }
                        // Ties fall back to state order. For example, two excluded rows, Different
                        // (0) against Equal (3), give a negative result.
                        if (diff == 0)
                        {
                            int x = DifferenceTypeSortOrder(left.DifferenceType);
                            return x.CompareTo(DifferenceTypeSortOrder(right.DifferenceType));
                        }
                        return diff;
                    }
                // State groups are ordered Different, LeftOnly, RightOnly, Equal, using the ranks
                // from DifferenceTypeSortOrder.
                case "DifferenceStateGrouping":
                    {
                        int x = DifferenceTypeSortOrder((SchemaDifferenceType)e.Value1);
                        return x.CompareTo(DifferenceTypeSortOrder((SchemaDifferenceType)e.Value2));
                    }
                case "ObjectTypeGrouping":
                    {
                        var d1 = (IObjectTypeDescription)e.Value1;
                        var d2 = (IObjectTypeDescription)e.Value2;
                        return d1.CompareTo(d2);
                    }
          
                default:
                    // The type column sorts by the row's GroupingObjectTypeDescription rather than
                    // by the type name text shown in the cell.
                    if (fieldName == (string)m_ObjectTypeColumn.Tag)
                    {
                        var left = (BindableSchemaRow)e.RowObject1;
                        var right = (BindableSchemaRow)e.RowObject2;
                        return left.GroupingObjectTypeDescription.CompareTo(right.GroupingObjectTypeDescription);
                    }
                    break;
            }

            // Owner, name and date columns take the value from their side only when the object
            // exists there; otherwise the value is null. Dates become "u" format strings (year
            // first, fixed width), so the text comparison follows time order for four-digit years.
            if (fieldName == (string)m_LeftOwnerColumn.Tag || fieldName == (string)m_RightOwnerColumn.Tag
                || fieldName == (string)m_LeftObjectNameColumn.Tag || fieldName == (string)m_RightObjectNameColumn.Tag
                || fieldName == (string)m_LeftLastModifiedColumn.Tag || fieldName == (string)m_RightLastModifiedColumn.Tag)
            {
                var left = m_SchemaDifferencesList[e.ListSourceRowIndex1].DifferenceRow as ISchemaDifferenceRow;
                var right = m_SchemaDifferencesList[e.ListSourceRowIndex2].DifferenceRow as ISchemaDifferenceRow;
                string leftValue = null, rightValue = null;
                if (fieldName == (string)m_LeftOwnerColumn.Tag)
                {
                    leftValue = left == null ? null : left.LExists ? left.LOwner : null;
                    rightValue = right == null ? null : right.LExists ? right.LOwner : null;
                }
                if (fieldName == (string)m_RightOwnerColumn.Tag)
                {
                    leftValue = left == null ? null : left.RExists ? left.ROwner : null;
                    rightValue = right == null ? null : right.RExists ? right.ROwner : null;
                }
                if (fieldName == (string)m_LeftObjectNameColumn.Tag)
                {
                    leftValue = left == null ? null : left.LExists ? left.LName : null;
                    rightValue = right == null ? null : right.LExists ? right.LName : null;
                }
                if (fieldName == (string)m_RightObjectNameColumn.Tag)
                {
                    leftValue = left == null ? null : left.RExists ? left.RName : null;
                    rightValue = right == null ? null : right.RExists ? right.RName : null;
                }
                if (fieldName == (string)m_LeftLastModifiedColumn.Tag)
                {
                    leftValue = left == null ? null : left.LExists ? left.LLastModified.ToString("u") : null;
                    rightValue = right == null ? null : right.LExists ? right.LLastModified.ToString("u") : null;
                }
                if (fieldName == (string)m_RightLastModifiedColumn.Tag)
                {
                    leftValue = left == null ? null : left.RExists ? left.RLastModified.ToString("u") : null;
                    rightValue = right == null ? null : right.RExists ? right.RLastModified.ToString("u") : null;
                }
                // A missing value sorts before a present one. For example, a RightOnly row sorts
                // ahead of a Different row on the left name column.
                if (leftValue == null && rightValue == null)
                {
                    return 0;
                }
                if (leftValue == null)
                {
                    return -1;
                }
                if (rightValue == null)
                {
                    return 1;
                }
                // Culture-aware and case-insensitive, so owner names such as "dbo" and "DBO"
                // compare as equal.
                return s_CompareCultureInfo.Compare(leftValue, rightValue, System.Globalization.CompareOptions.IgnoreCase);
            }
            return 0;
        }

        /// <summary>
        /// Sends each cell to its painter by column Tag; the last-modified and grouping columns
        /// fall through to default painting. Every column built in AddColumns has a Tag, which
        /// ToString requires.
        /// </summary>
        protected override void CustomDrawCell(RowCellCustomDrawEventArgs e)
        {
            string fieldName = e.Column.Tag.ToString();
            switch (fieldName)
            {
                case "ObjectTypeName":
                    CustomDrawObjectType(e);
                    return;
                case "LName":
                    CustomDrawNameIn1(e);
                    return;
                case "RName":
                    CustomDrawNameIn2(e);
                    return;
                case "Include":
                    CustomDrawInclude(e);
                    return;
                case "LOwner":
                    CustomDrawOwnerIn1(e);
                    return;
                case "ROwner":
                    CustomDrawOwnerIn2(e);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Group rows have negative handles and are skipped. Each changed row is repainted, and so
        /// is its group row, so the group check box and counts stay current. OnSelectionChanged
        /// runs once after the loop rather than once per row.
        /// </summary>
        protected override void SetSelectedState(bool selected)
        {
            foreach (var rowHandle in m_CustomGridView.GetSelectedRows())
            {
                if (rowHandle < 0) continue;

                // Finds the include column through the view's column collection, looked up by its
                // "Include" field name.
                HandleInclusionExclusion(m_CustomGridView.Columns["Include"], rowHandle, selected);
                m_CustomGridView.InvalidateRow(rowHandle);
                var groupRowHandle = m_CustomGridView.GetParentRowHandle(rowHandle);
                if (groupRowHandle != GridControl.InvalidRowHandle) 
                    m_CustomGridView.InvalidateRow(groupRowHandle);
            }
            OnSelectionChanged();
        }

        protected override bool IsDisabledDifference(int rowHandle)
        {
            return false;
        }

        /// <summary>
        /// Expects a data row handle; GetDifference returns the bound row object for it.
        /// </summary>
        protected override bool IsIncludedDifference(int rowHandle)
        {
            return GetDifference(rowHandle).Include;
        }

        /// <summary>
        /// Sums the visible widths of the left-side columns, meaning everything to the left of the
        /// include column.
        /// </summary>
        protected override int GetBoundWidth()
        {
            return
                (m_ObjectTypeColumn.Visible ? m_ObjectTypeColumn.VisibleWidth : 0)
                + (m_LeftLastModifiedColumn.Visible ? m_LeftLastModifiedColumn.VisibleWidth : 0)
                + (m_LeftObjectNameColumn.Visible ? m_LeftObjectNameColumn.VisibleWidth : 0)
                + (m_LeftOwnerColumn.Visible ? m_LeftOwnerColumn.VisibleWidth : 0);
        }

        /// <summary>
        /// Paints the group row caption. State grouping shows the state image and text. Type
        /// grouping shows the type image and the lower-cased singular or plural name, chosen by the
        /// child count. Any other grouping style, or a group value that is not a type description,
        /// leaves the row unpainted here.
        /// </summary>
        protected override void CustomDrawGroupings(RowObjectCustomDrawEventArgs e, int x, int width, int offset, int imgWidth)
        {
            var groupInfo = e.Info as GridGroupRowInfo;
            if (groupInfo == null)
            {
                return;
            }

            int objectCount = m_CustomGridView.GetChildRowCount(e.RowHandle);
            Image diffStateImage;
            string rowText;

            if (GroupingStyle == GroupingColumnPosition.FirstColumn)
            {
                var diffState = (SchemaDifferenceType)groupInfo.EditValue;
                diffStateImage = GetDiffStateImage(diffState);
                rowText = GetTextForComparisonGroupRow(e.RowHandle, diffState);
            }
            else if (GroupingStyle == GroupingColumnPosition.GroupRowOnly)
            {
                var diffState = m_CustomGridView.GetGroupRowValue(e.RowHandle) as IObjectTypeDescription;
                if (diffState == null)
                {
                    return;
                }

                diffStateImage = diffState.ObjectTypeImage;
                rowText = objectCount == 1 ? diffState.NameSingular.ToLowerInvariant() : diffState.NamePlural.ToLowerInvariant();
            }
            else
            {
                return;
            }

            // The text area starts after the image and offset, and is clamped to the row width
            // less a 5-pixel margin. For example, width 300, bounds 400, image 16 and offset 20
            // give x 36 and width 259.
            var headerrectangle = new Rectangle(imgWidth + offset, e.Bounds.Y, Math.Min(width, e.Bounds.Width) - (imgWidth + offset + 5), e.Bounds.Height);
            DrawGroupingsText(e.Graphics, diffStateImage, objectCount, rowText, headerrectangle);
        }

        /// <summary>
        /// Gives the left name column whatever space puts the include column in the middle. For
        /// example, Width 1000, include 80, type 80, left modified visible at 100 and owner hidden
        /// give 460 − 80 − 100 = 280. The type column is subtracted whether or not it is visible.
        /// </summary>
        protected override void ResizeColumnsForCentreLine()
        {
            int width = (Width - m_ToSynchronizeColumn.Width) / 2 - m_ObjectTypeColumn.Width;
            if (m_LeftLastModifiedColumn.Visible)
            {
                width -= m_LeftLastModifiedColumn.Width;
            }
            if (m_LeftOwnerColumn.Visible)
            {
                width -= m_LeftOwnerColumn.Width;
            }
            m_LeftObjectNameColumn.Width = width;
        }

        /// <summary>
        /// True only under state grouping and only for the Equal group; ShowMenu uses it to hide
        /// include and exclude on that group.
        /// </summary>
        protected override bool IsEqualGroupingRow(object rowData)
        {
            return GroupingStyle == GroupingColumnPosition.FirstColumn
                   && rowData is SchemaDifferenceType
                   && (SchemaDifferenceType)rowData == SchemaDifferenceType.Equal;
        }

        /// <summary>
        /// The x position where the include column begins, computed from the same four left-side
        /// visible widths as GetBoundWidth.
        /// </summary>
        protected override int GetCentreLeftEdge()
        {
            return (m_ObjectTypeColumn.Visible ? m_ObjectTypeColumn.VisibleWidth : 0)
                   + (m_LeftLastModifiedColumn.Visible ? m_LeftLastModifiedColumn.VisibleWidth : 0)
                   + (m_LeftObjectNameColumn.Visible ? m_LeftObjectNameColumn.VisibleWidth : 0)
                   + (m_LeftOwnerColumn.Visible ? m_LeftOwnerColumn.VisibleWidth : 0);
        }

        protected override void MarkGroup(object groupInfo, bool include) { }

        /// <summary>
        /// Only non-identical rows can be checked.
        /// </summary>
        protected override bool IsIncludableDifference(int rowHandle)
        {
            return GetDifference(rowHandle).DifferenceType != SchemaDifferenceType.Equal;
        }

        /// <summary>
        /// Changes a row only when it is non-identical and its state really differs. Repeated calls
        /// with the same value therefore send nothing and do not change m_SelectedItems twice. The
        /// order is: row flag, service, message, grid cell, running count.
        /// </summary>
        protected override void HandleInclusionExclusion(GridColumn gc, int rowHandle, bool include)
        {
            if (rowHandle < 0)
            {
                return;
            }

            var row = GetDifference(rowHandle);
            if (row.DifferenceType != SchemaDifferenceType.Equal && row.Include != include)
            {
                row.Include = include;
                SchemaSelectionsService.IncludeExclude((ISchemaDifferenceRow)row.DifferenceRow, include);
                EventAggregator.SendMessage(new SelectedItemsChanged());

                m_CustomGridView.SetRowCellValue(rowHandle, gc, include);
                AddObjectSelection(include);
            }
            // These whole-list checks run even when nothing changed. If the list is empty or holds
            // only Equal rows, both checks are true, so true and then false are sent.
            if (AllDifferencesIncluded())
            {
                SchemaSelectionsService.IncludeExcludeAll(true);
            }

            if (NoDifferencesIncluded())
            {
                SchemaSelectionsService.IncludeExcludeAll(false);
            }
        }


        /// <summary>
        /// Title counts come from the running m_SelectedItems total kept by AddObjectSelection and
        /// from m_TotalNonEqualDifferences.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            EventAggregator.SendMessage<SelectedItemsChanged>();
            m_TitleControl.SetCounts(m_SelectedItems, m_TotalNonEqualDifferences);
        }

        protected override void HandleGroupingInclusionExclusion(GridColumn gc, int groupingStyle, object rowValue, bool include) { }

        /// <summary>
        /// Points the single grouping column at a new field. Its Tag must match a CompareRows case,
        /// "DifferenceStateGrouping" or "ObjectTypeGrouping", because the column is in Custom sort
        /// mode. Ungrouped hides the column and clears the group count. Unknown styles leave the
        /// column unchanged.
        /// </summary>
        protected override void HandleGroupingColumn(GridColumn groupingColumn, int groupingStyle)
        {
            switch (groupingStyle)
            {
                case GroupingColumnPosition.FirstColumn:
                    groupingColumn.FieldName = "DifferenceType";
                    groupingColumn.SortMode = ColumnSortMode.Custom;
                    groupingColumn.Tag = "DifferenceStateGrouping";
                    groupingColumn.Caption = "State";
                    groupingColumn.Visible = true;
                    m_CustomGridView.GroupCount = 1;
                    break;
                case GroupingColumnPosition.GroupRowOnly:
                    groupingColumn.FieldName = "GroupingObjectTypeDescription";
                    groupingColumn.SortMode = ColumnSortMode.Custom;
                    groupingColumn.Tag = "ObjectTypeGrouping";
                    groupingColumn.Caption = "Type";
                    groupingColumn.Visible = true;
                    m_CustomGridView.GroupCount = 1;
                    break;
                case GroupingColumnPosition.Ungrouped:
                    groupingColumn.Visible = false;
                    m_CustomGridView.GroupCount = 0;
                    break;
            }
        }

        /// <summary>
        /// Direct cast of the view's row object; an object of another type throws
        /// InvalidCastException.
        /// </summary>
        protected override BindableSchemaRow GetDifference(int rowHandle)
        {
            return (BindableSchemaRow)m_CustomGridView.GetRow(rowHandle);
        }

        /// <summary>
        /// InvalidRowHandle means there is no enclosing group, so the wording switches to the whole
        /// grid.
        /// </summary>
        private void SetMenuGroupText(int rowHandle)
        {
            if (rowHandle == GridControl.InvalidRowHandle)
            {
                m_MenuItemIncludeAll.Text = "&Include all objects";
                m_MenuItemExcludeAll.Text = "&Exclude all objects";
                return;
            }

            m_MenuItemIncludeAll.Text = "&Include all objects in this group";
            m_MenuItemExcludeAll.Text = "&Exclude all objects in this group";
        }

        private void SetMenuSelectionText()
        {
            m_MenuItemIncludeAll.Text = "&Include selected objects";
            m_MenuItemExcludeAll.Text = "&Exclude selected objects";
        }

        /// <summary>
        /// Selection mode leaves the stored row and group handles as they were and only sets
        /// m_ActionsMenuSelection to true.
        /// </summary>
        private void ShowActionMenu(Point hit)
        {
            SetMenuSelectionText();
            m_ActionsMenuSelection = true;
            m_ActionsMenu.Show(m_CustomGrid, hit);
        }

        private void ShowActionMenu(Point hit, int rowHandle, int groupRowHandle)
        {
            SetMenuGroupText(groupRowHandle);
            m_ActionsMenuSelection = false;
            m_ActionMenuRowHandle = rowHandle;
            m_ActionMenuGroupRowHandle = groupRowHandle;
            m_ActionsMenu.Show(m_CustomGrid, hit);
        }

        /// <summary>
        /// Only applies when the click hit a row; rows that do not hold an ISchemaDifferenceRow
        /// count as not identical.
        /// </summary>
        private bool IsEqualRow(PopupMenuShowingEventArgs e)
        {
            if (!e.HitInfo.InRow) return false;
            if (GetDifference(e.HitInfo.RowHandle).DifferenceRow is ISchemaDifferenceRow schemaDifferenceRow) 
                return schemaDifferenceRow.DifferenceType == SchemaDifferenceType.Equal;

            return false;
        }

        private bool MultipleRowsSelected()
        {
            var rows = m_CustomGridView.GetSelectedRows();
            // Treats a null selection array as no multi-selection.
            if (rows == null) return false;
            return rows.Length > 1;
        }

        /// <summary>
        /// Owner columns are shown on both sides only when the list has more than one owner. Each
        /// last-modified column is shown only if its side has dates. Indexes are then reassigned so
        /// the left side reads type, modified, owner, name, and the right side reads name, owner,
        /// modified. For example, with left modified hidden and owner visible, the left owner index
        /// becomes 1.
        /// </summary>
        private void AdjustColumnVisibility()
        {
            m_LeftOwnerColumn.Visible = m_SchemaDifferencesList.MultipleOwners;
            m_LeftLastModifiedColumn.Visible = m_SchemaDifferencesList.LeftHasALastModifiedDate;
            if (m_LeftLastModifiedColumn.Visible)
            {
                m_LeftLastModifiedColumn.VisibleIndex = m_ObjectTypeColumn.VisibleIndex + 1;
            }
            if (m_LeftOwnerColumn.Visible)
            {
                m_LeftOwnerColumn.VisibleIndex = m_LeftLastModifiedColumn.Visible
                                                     ? m_LeftLastModifiedColumn.VisibleIndex + 1
                                                     : m_ObjectTypeColumn.VisibleIndex + 1;
            }
            m_RightOwnerColumn.Visible = m_SchemaDifferencesList.MultipleOwners;
            m_RightLastModifiedColumn.Visible = m_SchemaDifferencesList.RightHasALastModifiedDate;
            if (m_RightOwnerColumn.Visible)
            {
                m_RightOwnerColumn.VisibleIndex = m_RightObjectNameColumn.VisibleIndex + 1;
            }
            if (m_RightLastModifiedColumn.Visible)
            {
                m_RightLastModifiedColumn.VisibleIndex = m_RightOwnerColumn.Visible
                    ? m_RightOwnerColumn.VisibleIndex + 1
                    : m_RightObjectNameColumn.VisibleIndex + 1;
            }
        }

        /// <summary>
        /// Left-side columns, including the type column, show the left name when the object exists
        /// on the left. Other columns show the right name unless the object is missing on the
        /// right. For example, hovering over the right name of a LeftOnly row still shows the left
        /// name.
        /// </summary>
        private string GetObjectNameForTooltip(GridHitInfo hitInfo, BindableSchemaRow dv)
        {
            bool isLeft;
            if (new List<GridColumn> { m_LeftObjectNameColumn, m_LeftOwnerColumn, m_LeftLastModifiedColumn, m_ObjectTypeColumn }.Contains(hitInfo.Column))
            {
                isLeft = dv.LExists;
            }
            else
            {
                isLeft = !dv.RExists;
            }
            return !isLeft ? QualifiedName(dv.ROwner, dv.RName) : QualifiedName(dv.LOwner, dv.LName);
        }

        /// <summary>
        /// The wording depends on the direction. For example, Forwards with an excluded RightOnly
        /// row gives "This object will be dropped from the target database if it is selected for
        /// deployment". Equal rows get null.
        /// </summary>
        private string GetChangeTypeMessage(BindableSchemaRow dv)
        {
            string message = null;
            if (ObjectIsOnlyInTarget(dv))
            {
                message = "This object will be dropped from the target database";
            }
            else if (ObjectIsOnlyInSource(dv))
            {
                message = "This object will be created in the target database";
            }
            else if (dv.DifferenceType == SchemaDifferenceType.Different)
            {
                message = "This object will be modified in the target database";
            }
            if (message != null && !dv.Include)
            {
                message += " if it is selected for deployment";
            }
            return message;
        }

        /// <summary>
        /// Forwards treats the left side as the source and the right as the target; any direction
        /// other than the two handled values throws.
        /// </summary>
        private bool ObjectIsOnlyInSource(BindableSchemaRow dv)
        {
            switch (CurrentProjectService.SynchronizationDirection)
            {
                case SynchronizationDirection.Forwards:
                    return dv.DifferenceType == SchemaDifferenceType.LeftOnly;
                case SynchronizationDirection.Backwards:
                    return dv.DifferenceType == SchemaDifferenceType.RightOnly;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool ObjectIsOnlyInTarget(BindableSchemaRow dv)
        {
            switch (CurrentProjectService.SynchronizationDirection)
            {
                case SynchronizationDirection.Forwards:
                    return dv.DifferenceType == SchemaDifferenceType.RightOnly;
                case SynchronizationDirection.Backwards:
                    return dv.DifferenceType == SchemaDifferenceType.LeftOnly;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Adds the owner only when the list has multiple owners. For example, "dbo" and "Orders"
        /// give "dbo.Orders", a blank owner gives "Orders", and a blank owner with a blank name
        /// gives an empty string.
        /// </summary>
        private string QualifiedName(string owner, string name)
        {
            return !m_SchemaDifferencesList.MultipleOwners
                       ? name
                       : (string.IsNullOrWhiteSpace(owner)
                              ? string.IsNullOrWhiteSpace(name)
                                    ? string.Empty
                                    : name
                              : owner + "." + name);
        }

        private void CustomDrawInclude(RowCellCustomDrawEventArgs e)
        {

            var row = GetDifference(e.RowHandle);
            bool isDisabled = IsDisabledDifference(e.RowHandle);
            var diffType = row.DifferenceType;
            switch (diffType)
            {
                // Identical rows get a centred equals icon and no check box, and default painting
                // is suppressed.
                case SchemaDifferenceType.Equal:
                    var image = ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GeneralDifferencesGridImages.EqualsDisabled;
                    var xpt = e.Bounds.Width / 2 - image.Width / 2;
                    var ypt = e.Bounds.Height / 2 - image.Width / 2;
                    e.Graphics.DrawImage(image, e.Bounds.Left + xpt, e.Bounds.Top + ypt, image.Width, image.Height);
                    e.Handled = true;
                    return;
                case SchemaDifferenceType.LeftOnly:
                case SchemaDifferenceType.RightOnly:
                case SchemaDifferenceType.Different:
                    if (isDisabled)
                    {
                        var filterImage = HoneycombImageCache.GetImage(HoneycombImage.filter_16x16, Hue.Black);
                        var leftPoint = e.Bounds.Width / 2 - filterImage.Width / 2;
                        var topPoint = e.Bounds.Height / 2 - filterImage.Width / 2;
                        e.Graphics.DrawImage(filterImage, e.Bounds.Left + leftPoint, e.Bounds.Top + topPoint, filterImage.Width, filterImage.Height);
                        e.Handled = true;
                        return;
                    }
                    // An included row that will be dropped gets a delete icon beside its check
                    // box. The icon sits at x + 55 (toward the right, target side) in Forwards and
                    // at x + 8 (toward the left) in Backwards. Subtracting 8 from half the height
                    // centres a 16-pixel-tall image.
                    if (row.Include)
                    {
                        var y = e.Bounds.Height / 2 - 8;
                        Image operationImage = null;
                        if (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Forwards
                            && row.DifferenceType == SchemaDifferenceType.RightOnly)
                        {
                            operationImage = ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GeneralDifferencesGridImages.Delete;
                        }
                        if (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Backwards
                            && row.DifferenceType == SchemaDifferenceType.LeftOnly)
                        {
                            operationImage = ZalriLio.SqlServer.SharedGUI.Images.DifferencesGridImages.GeneralDifferencesGridImages.Delete;
                        }
                        if (operationImage != null)
                        {
                            if (CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Forwards)
                            {
                                e.Graphics.DrawImage(
                                    operationImage, e.Bounds.Left + 55,
                                    e.Bounds.Top + y,
                                    operationImage.Width, operationImage.Height);
                            }
                            else
                            {
                                e.Graphics.DrawImage(
                                    operationImage, e.Bounds.Left + 8,
                                    e.Bounds.Top + y,
                                    operationImage.Width, operationImage.Height);
                            }
                        }
                    }

                    // Drops use the deletion check box style and everything else uses the arrow
                    // style. The box is shifted right by one pixel, and Handled stops the grid's
                    // own painting.
                    bool isRightDirectionObjectDeletion =
                        CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Forwards
                            ? row.DifferenceType == SchemaDifferenceType.RightOnly
                            : row.DifferenceType == SchemaDifferenceType.LeftOnly;
                    var checkBoxType = CheckBoxType.Arrow;
                    if (isRightDirectionObjectDeletion)
                    {
                        checkBoxType = CheckBoxType.Deletion;
                    }
                    DrawCheckBox(e.Graphics, new Rectangle(e.Bounds.X + 1, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height), row.Include ? CheckState.Checked : CheckState.Unchecked, checkBoxType, e.RowHandle, out _);
                    e.Handled = true;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Paints the right-side name or owner cell. A LeftOnly row has nothing on the right, so
        /// the cell is filled with the hatch and Handled hides any text. An included RightOnly row
        /// in Forwards, which will be dropped, turns red unless high contrast is on. Identical rows
        /// use the disabled text colour.
        /// </summary>
        private void CustomDrawNameIn2(RowCellCustomDrawEventArgs e)
        {
            var row = GetDifference(e.RowHandle);
            bool isDisabled = IsDisabledDifference(e.RowHandle);
            var diffType = row.DifferenceType;
            switch (diffType)
            {
                case SchemaDifferenceType.Equal:
                    e.Appearance.ForeColor = GetDisabledTextColor(e.RowHandle);
                    break;
                case SchemaDifferenceType.LeftOnly:
                    {
                        var selectedBounds = e.Bounds;
                        selectedBounds.Inflate(0, 2);
                        // The hatch brush is disposed right after filling; the fill rectangle is
                        // grown 2 pixels vertically to cover the cell's full height.
                        using (var onlyInXHatchBrush = UIColors.CreateHatchBrush(UIColors.OnlyInXHatchColor, e.Appearance.BackColor))
                        {
                            e.Graphics.FillRectangle(onlyInXHatchBrush, selectedBounds);
                        }
                        e.Handled = true;
                        break;
                    }
                case SchemaDifferenceType.RightOnly:
                    if (row.Include && CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Forwards && 
                        !SystemInformation.HighContrast)
                    {
                        e.Appearance.ForeColor = Color.Red;
                    }
                    break;
            }
            if (isDisabled)
            {
                e.Appearance.ForeColor = GetDisabledTextColor(e.RowHandle);
            }
        }

        /// <summary>
        /// Applies the left-side appearance first, then adds a link icon when the row carries a
        /// mapping message. Because the left name is far-aligned, the icon goes just left of the
        /// text. For example, right edge 300, text 120 and icon 16 give x = 300 − 141 = 159.
        /// </summary>
        private void CustomDrawNameIn1(RowCellCustomDrawEventArgs e)
        {
            UpdateNameIn1Appearance(e);

            var schemaDifferenceRow = GetDifference(e.RowHandle)?.DifferenceRow as ISchemaDifferenceRow;
            if (!String.IsNullOrEmpty(schemaDifferenceRow?.MappingMessage))
            {
                var linkImage = Properties.Resources.AutoMap.Scale();
                var textWidth = e.Cache.CalcTextSize(e.DisplayText, e.Appearance.Font, e.Appearance.GetStringFormat(), e.Bounds.Width);
                try
                {
                    // The clip keeps the icon inside the cell when long text pushes it past the
                    // left edge, and the finally block always restores the clip.
                    e.Graphics.SetClip(e.Bounds);
                    var yMiddle = (e.Bounds.Height - linkImage.Height) / 2;
                    var rect = new Rectangle(e.Bounds.Right - ((int)textWidth.Width + linkImage.Width + 5), e.Bounds.Y + yMiddle, linkImage.Width,
                        linkImage.Height);
                    e.Graphics.DrawImage(linkImage, rect);
                }
                finally
                {
                    e.Graphics.ResetClip();
                }
            }
        }

        /// <summary>
        /// Mirror of the right-side painter: RightOnly rows are hatched, and included LeftOnly rows
        /// turn red in Backwards, where the left side is the target being dropped from.
        /// </summary>
        private void UpdateNameIn1Appearance(RowCellCustomDrawEventArgs e)
        {
            var row = GetDifference(e.RowHandle);
            var isDisabled = IsDisabledDifference(e.RowHandle);
            var diffType = row.DifferenceType;
            switch (diffType)
            {
                case SchemaDifferenceType.Equal:
                    e.Appearance.ForeColor = GetDisabledTextColor(e.RowHandle);
                    break;
                case SchemaDifferenceType.LeftOnly:
                    if (row.Include && CurrentProjectService.SynchronizationDirection == SynchronizationDirection.Backwards && !SystemInformation.HighContrast)
                    {
                        e.Appearance.ForeColor = Color.Red;
                    }
                    break;
                case SchemaDifferenceType.RightOnly:
                    var leftHatchRectangle = e.Bounds;
                    leftHatchRectangle.Inflate(0, 2);
                    using (var hatchBrush = UIColors.CreateHatchBrush(UIColors.OnlyInXHatchColor, e.Appearance.BackColor))
                    {
                        e.Graphics.FillRectangle(hatchBrush, leftHatchRectangle);
                    }
                    e.Handled = true;
                    break;
            }
            if (isDisabled)
            {
                e.Appearance.ForeColor = GetDisabledTextColor(e.RowHandle);
            }
        }

        private void CustomDrawOwnerIn1(RowCellCustomDrawEventArgs e)
        {
            UpdateNameIn1Appearance(e);
        }

        private void CustomDrawOwnerIn2(RowCellCustomDrawEventArgs e)
        {
            CustomDrawNameIn2(e);
        }

        /// <summary>
        /// Takes the type description from the left side, or from the right when the left is null.
        /// The icon is placed 2 pixels from the right edge and centred vertically; for example,
        /// height 20 and icon 16 give a 2-pixel top offset. Identical rows use grey text and the
        /// grayscale image from the same side.
        /// </summary>
        private void CustomDrawObjectType(RowCellCustomDrawEventArgs e)
        {
            var row = GetDifference(e.RowHandle);
            var isDisabled = IsDisabledDifference(e.RowHandle);
            var textColour = e.Appearance.ForeColor;
            if (isDisabled || row.DifferenceType == SchemaDifferenceType.Equal)
            {
                textColour = GetDisabledTextColor(e.RowHandle);
            }
            var objectType = row.LObjectTypeDescription ?? row.RObjectTypeDescription;
            var name = objectType.NameSingular;
            var img = objectType.ObjectTypeImage;
            var h = e.Bounds.Height - img.Height;
            var imgY = h / 2;
            var x = e.Bounds.Right - img.Width - 2;
            var y = e.Bounds.Top + imgY;
            if (isDisabled || row.DifferenceType == SchemaDifferenceType.Equal)
            {
                img = row.LObjectTypeDescription != null ? row.LObjectTypeDescription.GrayScaleImage : row.RObjectTypeDescription.GrayScaleImage;
            }
            e.Graphics.DrawImage(img, x, y, img.Width, img.Height);

            var textBounds = e.Bounds;
            // The text area gives up the icon width plus 10 pixels, so the name never runs under
            // the icon.
            textBounds.Width -= img.Width + 2 + 8;
            TextRenderer.DrawText(e.Graphics, name, UIColors.NormalFont, textBounds, textColour, TextFormatFlags.VerticalCenter);
            e.Handled = true;
        }
        /// <summary>
        /// Flushes the list's cached counts so group totals are recomputed, then moves the running
        /// total by one. Only ungrouped mode repaints the include header, whose check box reflects
        /// the whole list.
        /// </summary>
        private void AddObjectSelection(bool include)
        {
            m_SchemaDifferencesList.FlushObjectCountCaches();
            m_SelectedItems += include ? 1 : -1;
            if (GroupingStyle == GroupingColumnPosition.Ungrouped)
            {
                m_CustomGridView.InvalidateColumnHeader(m_ToSynchronizeColumn);
            }
        }

        /// <summary>
        /// Caption shown after the count on state group rows; for example, LeftOnly becomes "only
        /// in " followed by the left source summary. Unknown states give an empty string.
        /// </summary>
        private string GetTextForComparisonGroupRow(int rowHandle, SchemaDifferenceType state)
        {
            switch (state)
            {
                case SchemaDifferenceType.Different:
                    return "in both, but different";
                case SchemaDifferenceType.LeftOnly:
                    return $"only in {CurrentProjectService.LeftComparisonSource.Summary}";
                case SchemaDifferenceType.RightOnly:
                    return $"only in {CurrentProjectService.RightComparisonSource.Summary}";
                case SchemaDifferenceType.Equal:
                    return "identical";
                default:
                    return string.Empty;
            }
        }

        private Image GetDiffStateImage(SchemaDifferenceType state)
        {
            return GroupingImageHelper.GetImage(state);
        }

        /// <summary>
        /// Shared rank for state sorting; an unknown value returns -1 and so sorts ahead of all
        /// known states.
        /// </summary>
        private static int DifferenceTypeSortOrder(SchemaDifferenceType type)
        {
            switch (type)
            {
                case SchemaDifferenceType.Different:
                    return 0;
                case SchemaDifferenceType.LeftOnly:
                    return 1;
                case SchemaDifferenceType.RightOnly:
                    return 2;
                case SchemaDifferenceType.Equal:
                    return 3;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Keeps the right half, (Width − include) / 2, filled after a resize. When the right name
        /// column changes, the column to its right takes up the rest, minus the width of the column
        /// after that. For example, half 460, name 200 and modified 100 make the owner 160. When
        /// the right owner changes, the visible right last-modified column takes up the rest.
        /// </summary>
        private void CustomGridView_ColumnWidthChanged(object sender, ColumnEventArgs e)
        {
            int width = (Width - m_ToSynchronizeColumn.Width) / 2;
            GridColumn neighbourColumn = ColumnToTheRightOf(m_RightObjectNameColumn);

            if (e.Column.Tag == m_RightObjectNameColumn.Tag && !(neighbourColumn is null))
            {
                int widthOfNeighbourColumn = (ColumnToTheRightOf(neighbourColumn)?.Width) ?? 0;
                neighbourColumn.Width = width - m_RightObjectNameColumn.Width - widthOfNeighbourColumn;
            }

            if (e.Column.Tag == m_RightOwnerColumn.Tag)
            {
                if (m_RightLastModifiedColumn.Visible)
                {
                    int ownerColumnWidth = m_RightOwnerColumn.Visible ? m_RightOwnerColumn.Width : 0;
                    m_RightLastModifiedColumn.Width = width - m_RightObjectNameColumn.Width - ownerColumnWidth;
                }
            }
        }

        /// <summary>
        /// Linear scan by VisibleIndex. Hidden DevExpress columns have VisibleIndex -1 and so never
        /// match. The last visible column gets null.
        /// </summary>
        private GridColumn ColumnToTheRightOf(GridColumn column)
        {
            foreach (var obj in m_CustomGridView.Columns)
            {
                if ((obj as GridColumn).VisibleIndex == column.VisibleIndex + 1)
                {
                    return (obj as GridColumn);
                }
            }
            return null;
        }

        private bool NoDifferencesIncluded()
        {
            return !GetIncludedDifferences().Any();
        }


        /// <summary>
        /// Identical rows are not counted as excluded, so a list holding only Equal rows, or no
        /// rows, counts as all included.
        /// </summary>
        private bool AllDifferencesIncluded()
        {
            return !GetExcludedDifferences().Any();
        }

        private IEnumerable<IDifferenceRow> GetExcludedDifferences()
        {
            return m_SchemaDifferencesList.Where(row => (row.DifferenceType != SchemaDifferenceType.Equal) && (!row.Include)).Select(row => row.DifferenceRow);
        }
    }
}
