/*
 * Shows a project's tables and their fields as a two-level tree. Each table row can be switched in
 * or out of population, and the tree can be filtered by a search text and checked for errors,
 * warnings and generator details. RepopulateTree rebuilds every node from the project, keeps the
 * previous selection by fully qualified name, moves focus to the best filter hit, and reports how
 * many tables the filter hid. Table rows store the table, while field rows store both the field
 * and its owning table; the paint handlers, the tooltip handler and the context menu read these
 * values back to choose icons, grey out excluded tables and act on the clicked table. Toggling
 * inclusion through the checkbox image, the space key, the buttons or the menu changes
 * SDGTable.Included directly and then raises ModifiedHandler. Focus changes raise
 * SelectedTableField unless the tree is being rebuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Scrolling;
using DevExpress.XtraTreeList.ViewInfo;
using log4net;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.UI.Forms.SQLScript;
using ZalriLio.SQLDataGenerator.UI.Utilities;
using ZalriLio.SQLDataGenerator.UI.Properties;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    public class DatabaseTree : XtraUserControl
    {
        /// <summary>
        /// Icons drawn in the Error column by CustomDrawWarning; the error icon takes precedence
        /// over the warning icon.
        /// </summary>
        private readonly Image m_ErrorImage;
        private readonly Image m_WarningImage;

        private static readonly ILog s_Log = LogManager.GetLogger("DatabaseTree");

        /// <summary>
        /// Text color for the "No generator available" and "Not supported" entries drawn by
        /// DrawGeneratorDescriptionColumn.
        /// </summary>
        private readonly Color m_ErrorColor = Color.FromArgb(255, 204, 153);
        /// <summary>
        /// Table the user last acted on. It is set on each focus change and by a right-click on a
        /// cell, and cleared by other mouse-ups on the tree; SelectAllButThis and
        /// ShowCreationScript work on it.
        /// </summary>
        private SDGTable m_CurrentTableClicked;
        /// <summary>
        /// One-shot guard set when a checkbox click toggles a table, so the focus move that follows
        /// that click is refused. OnBeforeFocusNode clears it on the next focus attempt, whatever
        /// the node.
        /// </summary>
        private TreeListNode m_IgnoreFocusForNode;
        /// <summary>
        /// Project currently shown, or null after UnloadingProject; SetFilterText rebuilds from it.
        /// </summary>
        private SDGProject m_Project;
        /// <summary>
        /// Raised with this control as sender whenever the focused node changes outside a rebuild.
        /// It carries the table and, for field rows, the field.
        /// </summary>
        public TableFieldSelectedEvent SelectedTableField;

        /// <summary>
        /// Icons are loaded before InitializeComponent. The find control, column visibility, search
        /// history and sort hook are wired afterwards because those designer fields exist only once
        /// InitializeComponent has run.
        /// </summary>
        public DatabaseTree()
        {
            m_WarningImage = Resources.warning16;
            m_ErrorImage = Resources.Warning_High16;

            InitializeComponent();
            m_FindEditControl.ParentProject = this;
            m_FindEditControl.TextColor = SystemColors.ControlLightLight;
            colMappedDescription.Visible = ApplicationOptions.Options.TreeViewIncludeGenerator;
            m_FindEditControl.History = Program.RegistryOptions.DatabaseFindHistory;
            // Supplies the ordering for the Populate column, whose SortMode is set to Custom.
            m_Tree.CompareNodeValues += OnPopulateColumnSort;
        }

        /// <summary>
        /// Receives a ModifiedGeneratorDataEventArgs holding the table, with a null second
        /// argument, each time a table's Included flag is changed through this control.
        /// </summary>
        public ModifiedGeneratorDataEventHandler ModifiedHandler { get; set; }

        /// <summary>
        /// True only while RepopulateTree is loading nodes, so focus changes caused by the rebuild
        /// do not raise SelectedTableField.
        /// </summary>
        private bool Initializing { get; set; }

        /// <summary>
        /// Reads the tree's non-public scrollInfo field by reflection to learn whether the vertical
        /// scrollbar is showing; the value feeds VerticalScrollBarWidth.
        /// </summary>
        private bool IsTreeListVerticalScrollVisible
        {
            get
            {
                return
                    ((ScrollInfo) typeof (TreeList).GetField("scrollInfo", System.Reflection.BindingFlags.Instance |
                                                              System.Reflection.BindingFlags.NonPublic).GetValue(
                        m_Tree)).VScrollVisible;
            }
        }

        /// <summary>
        /// System scrollbar width when the tree shows a vertical scrollbar, otherwise 0, so the
        /// Name column is not sized under the bar.
        /// </summary>
        private int VerticalScrollBarWidth
        {
            get { return (IsTreeListVerticalScrollVisible) ? SystemInformation.VerticalScrollBarWidth : 0; }
        }

        /// <summary>
        /// Copies the find control's search history back into the registry options, the reverse of
        /// the load done in the constructor.
        /// </summary>
        public void SaveSettings()
        {
            Program.RegistryOptions.DatabaseFindHistory = m_FindEditControl.History;
        }

        /// <summary>
        /// Clears the search box before rebuilding, so a filter typed for the previous project does
        /// not hide the new project's tables. It then refits the Name column to the new rows and
        /// returns RepopulateTree's result unchanged.
        /// </summary>
        public int ReloadingProject(SDGProject project)
        {
            m_FindEditControl.ClearFilterBox();
            var wildcard = RepopulateTree(project, m_FindEditControl.FilterText);
            DynamicallyResizeColFullName();

            return wildcard;
        }

        /// <summary>
        /// Empties the tree and the header labels by rebuilding with no project and no filter.
        /// </summary>
        public void UnloadingProject()
        {
            m_FindEditControl.ClearFilterBox();
            RepopulateTree(null, null);
        }

        /// <summary>
        /// Rebuilds every node from the project: one top-level node per table in case-insensitive
        /// name order, each with one child per field. The selection is captured by name before the
        /// nodes are cleared and reapplied to the new nodes, and a field hit by the filter takes
        /// priority for focus. Returns -1 when a filter is set and no table matches, otherwise the
        /// number of tables the filter hid; for example, 10 tables with 3 matching gives 7, and no
        /// filter gives 0.
        /// </summary>
        public int RepopulateTree(SDGProject project, string filterText)
        {
            // Stored first so that SetFilterText and the bulk actions use this project even if the
            // loop below stops part way.
            m_Project = project;
            // Batches all node additions into one load, which EndUnboundLoad finishes below.
            m_Tree.BeginUnboundLoad();

            List<string> selectedTables;
            // Must run before ClearNodes because it reads the old selection. Names rather than
            // nodes are kept because the nodes are about to be replaced.
            var selectedFields = GetSelectedFieldsAndTables(out selectedTables);
            var nodesToSelect = new List<TreeListNode>();

            m_Tree.ClearNodes();

            var noMatchCount = 0;
            // Starts at 1 so that with no filter the result can never be -1. A filter resets it to
            // 0, and each shown table adds one.
            var count = 1;

            Initializing = true;

            if (project != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(filterText))
                    {
                        // Lower-cased once here because Match lowers only the names it compares
                        // against.
                        filterText = filterText.ToLower();
                        count = 0;
                    }

                    m_DatabaseName.Text = project.DataSource.DatabaseName;
                    m_ServerName.Text = project.DataSource.ServerName;

                    // Only the first field hit across all tables claims focus; later hits just
                    // expand their table.
                    var fieldMatchFound = false;
                    foreach (var table in SortTableList(project.SDGTables))
                    {
                        var match = Match(table, filterText);
                        // With no filter every table is shown. With a filter, a table is shown
                        // when its own name or any of its field names contains the text.
                        if (string.IsNullOrEmpty(filterText) || match.MatchType != MatchType.NoMatch)
                        {
                            ++count;
                            // Node values follow the column order Table, Field, Populate,
                            // FullName, Type, Description; table rows leave Field null and
                            // Description empty.
                            var tableNode = m_Tree.AppendNode(new object[] {table, null, "", table.FullyQualifiedName, "Table", ""}, null);
                            if (IsSelected(selectedTables, table))
                            {
                                nodesToSelect.Add(tableNode);
                            }

                            foreach (var field in table.SDGFields)
                            {
                                // Field rows store the owning table in the Table column too, which
                                // is why handlers that read both values test Field first.
                                var fieldNode = m_Tree.AppendNode(new object[] { field.SDGTable, field, "", field.DisplayName, "Field", field.TypeDescription }, tableNode);
                                // A previously selected field replaces its table as the node to
                                // select, and the table is expanded so the field is visible.
                                if (IsSelected(selectedFields, field))
                                {
                                    tableNode.Expanded = true;
                                    nodesToSelect.Remove(tableNode);
                                    nodesToSelect.Add(fieldNode);
                                }

                                // ReferenceEquals ties the row to the exact field object Match
                                // returned, so only that one field row counts as the hit.
                                if (match.MatchType == MatchType.Field && ReferenceEquals(field, match.Field))
                                {
                                    tableNode.Expanded = true;
                                    if (!fieldMatchFound)
                                    {
                                        // Clearing drops any restored selection so that the filter
                                        // hit wins focus.
                                        nodesToSelect.Clear();
                                        nodesToSelect.Add(fieldNode);
                                        fieldMatchFound = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ++noMatchCount;
                        }
                    }
                }
                catch (TestException)
                {
                    // Lets the exception Match raises for the test filter prefix reach the caller
                    // instead of being logged.
                    throw;
                }
                catch (Exception exc)
                {
                    // Other failures are logged with the filter text. The nodes added so far
                    // remain, and the method finishes normally.
                    s_Log.Info("RepopulateTree '" + filterText + "'", exc);
                }
            }
            else
            {
                m_DatabaseName.Text = m_ServerName.Text = string.Empty;
            }

            m_Tree.EndUnboundLoad();
            // Cleared before focus is set below, so the final focus change does raise
            // SelectedTableField.
            Initializing = false;

            // Fallback when nothing was restored or matched: use the first shown selected table,
            // fully expanded, or else the first row.
            if (nodesToSelect.Count == 0 && m_Tree.Nodes.Count > 0)
            {
                var nodeToSelect = GetNodeFrom(selectedTables);
                if (nodeToSelect != null)
                {
                    nodeToSelect.ExpandAll();
                    nodesToSelect.Add(nodeToSelect);
                }
                else
                {
                    nodesToSelect.Add(m_Tree.Nodes[0]);
                }
            }

            if (nodesToSelect.Count > 0)
            {
                // Clearing focus first makes the next assignment a change from null, so
                // OnFocusNodeChanged runs for the chosen node; only the first entry of
                // nodesToSelect is focused.
                m_Tree.FocusedNode = null;
                m_Tree.FocusedNode = nodesToSelect[0];
            }

            return count == 0 ? -1 : noMatchCount;
        }

        /// <summary>
        /// Tooltip handler for the tree. Only cells produce tooltips, and only the column captioned
        /// Error gets text: the field's messages for a field row, or the table's SDGAllMessages for
        /// a table row. Other cells get an empty tooltip.
        /// </summary>
        public void GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            var tree = e.SelectedControl as TreeList;
            var hitInfo = tree?.CalcHitInfo(e.ControlMousePosition);
            if (hitInfo != null && hitInfo.HitInfoType == HitInfoType.Cell)
            {
                var objectInfo = new TreeListCellToolTipInfo(hitInfo.Node, hitInfo.Column, null);
                if (hitInfo.Column.Caption == "Error")
                {
                    var table = hitInfo.Node.GetValue("Table") as SDGTable;
                    var field = hitInfo.Node.GetValue("Field") as SDGField;
                    var message = string.Empty;
                    // Field is tested before table because field rows also carry their table.
                    if (field != null)
                    {
                        message = GetMessages(field.SDGMessages);
                    }
                    else if (table != null)
                    {
                        message = GetMessages(table.SDGAllMessages);
                    }

                    e.Info = new ToolTipControlInfo(objectInfo, message);
                }
                else
                {
                    e.Info = new ToolTipControlInfo(objectInfo, "");
                }
            }
        }

        /// <summary>
        /// A major refresh rebuilds the tree with the current filter text, which also restores the
        /// selection. A minor one only repaints, so icons, colors and warnings reflect the changed
        /// state.
        /// </summary>
        public void RefreshedProject(bool majorRefresh)
        {
            if (majorRefresh)
            {
                SetFilterText(m_FindEditControl.FilterText);
            }
            else
            {
                m_Tree.Invalidate(true);
            }
        }

        /// <summary>
        /// These three wrappers let other code trigger the button handlers. The handlers read
        /// neither sender nor event arguments, so passing null has no effect on them.
        /// </summary>
        internal void IncludeAll()
        {
            ClickIncludeAll(this, null);
        }

        internal void ExcludeAll()
        {
            ClickExcludeAll(this, null);
        }

        internal void InvertSelection()
        {
            m_InverseSelection_Click(this, null);
        }

        /// <summary>
        /// Rebuilds the current project with the new filter; the return value follows
        /// RepopulateTree.
        /// </summary>
        internal int SetFilterText(string filterText)
        {
            return RepopulateTree(m_Project, filterText);
        }

        /// <summary>
        /// Repaints only: warnings and errors are read from the model while drawing, so no rebuild
        /// is needed.
        /// </summary>
        internal void WarningsAndErrorCHanged()
        {
            m_Tree.Invalidate(true);
        }

        /// <summary>
        /// Hides the label when its right edge would reach the area the find control needs. For
        /// example, with the label at X 3 and width 114 (right edge 117), a control width of 470
        /// and a find width of 304 leave 166, so the label shows; at width 400 the limit is 96 and
        /// it hides.
        /// </summary>
        internal void FilterChanged()
        {
            if (label1.Location.X + label1.Width > Width - m_FindEditControl.GetControlWidth())
            {
                label1.Visible = false;
            }
            else
            {
                label1.Visible = true;
            }
        }

        /// <summary>
        /// Returns a sorted copy, so the project's own collection is untouched. ArrayList.Adapter
        /// wraps the copy so that the non-generic ToStringComparer can sort it in place. Names
        /// compare ordinally ignoring case, so "DBO.A" sorts before "dbo.b".
        /// </summary>
        private static IEnumerable<SDGTable> SortTableList(IEnumerable<SDGTable> list)
        {
            var sortedTables = new List<SDGTable>(list);
            ArrayList.Adapter(sortedTables).Sort(new ToStringComparer());
            return sortedTables;
        }

        /// <summary>
        /// Expects filterText already lower-cased. The table name is tried first; failing that, the
        /// first field in field order whose name contains the text is returned, so when two fields
        /// match only the first is reported.
        /// </summary>
        private static MatchFound Match(SDGTable table, string filterText)
        {
            // A filter starting with this prefix raises TestException, which RepopulateTree
            // rethrows rather than logs.
            if (filterText.StartsWith("$sa_test_exception"))
            {
                throw new TestException(filterText);
            }

            if (table.FullyQualifiedName.ToLower().Contains(filterText))
            {
                return MatchFound.TableMatchFound;
            }

            foreach (var field in table.SDGFields)
            {
                if (field.FullyQualifiedName.ToLower().Contains(filterText))
                {
                    return MatchFound.CreateFieldMatch(field);
                }
            }

            return MatchFound.NoMatchFound;
        }

        /// <summary>
        /// Exact, case-sensitive comparison of fully qualified names, matching the names captured
        /// by GetSelectedFieldsAndTables.
        /// </summary>
        private static bool IsSelected(IEnumerable<string> selectedTables, SDGTable table)
        {
            return selectedTables.Any(selectedTable => selectedTable == table.FullyQualifiedName);
        }

        private static bool IsSelected(IEnumerable<string> selectedFields, SDGField field)
        {
            return selectedFields.Any(selectedField => selectedField == field.FullyQualifiedName);
        }

        /// <summary>
        /// Paints the Description column. Field rows show the type description, with ", unique"
        /// appended for unique fields, greyed when the table is excluded. Handled is set for table
        /// rows too, so they stay blank.
        /// </summary>
        private static void DrawDescription(CustomDrawNodeCellEventArgs e, Rectangle r)
        {
            var field = e.Node.GetValue("Field") as SDGField;
            if (field != null)
            {
                var description = field.TypeDescription;
                if (field.Unique)
                {
                    description += ", unique";
                }

                // -1 means no icon, so the text takes the whole cell.
                DrawEntry(e, -1, description, false, r, field.SDGTable.Included);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Paints the Name column with an icon chosen by row kind. Tables always use icon 1, which
        /// DrawEntry also draws in bold. Fields pick by key flags in the order shown, so a column
        /// that is both primary and foreign key gets the composite icon before either single-key
        /// icon.
        /// </summary>
        private static void DrawTableOrFieldName(CustomDrawNodeCellEventArgs e, Rectangle r)
        {
            if (e.Node.ParentNode == null)
            {
                var table = e.Node.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    DrawEntry(e, 1, table.FullyQualifiedName, table.SchemaChanged, r, table.Included);
                }
            }
            else
            {
                var field = e.Node.GetValue("Field") as SDGField;
                if (field != null)
                {
                    var image = 4; // Column Image
                    if (field.PrimaryKey && field.ForeignKey)
                    {
                        image = 7; // Composite Primary Key Image
                    }
                    else if (field.PrimaryKey)
                    {
                        image = 3; // Primary Key Image
                    }
                    else if (field.ForeignKey)
                    {
                        image = 2; // Foreign Key Image
                    }
                    else if (field.IsComputed)
                    {
                        image = 6; // Computed Column Image
                    }

                    DrawEntry(e, image, field.DisplayName, field.SchemaChanged, r, field.SDGTable.Included);
                }
            }
        }

        /// <summary>
        /// Draws an optional 16-pixel icon followed by text trimmed with an ellipsis. iconId 1
        /// selects bold text, and a negative iconId skips the icon so the text uses the full width.
        /// An excluded table (isEnabled false) greys both text and icon; a schema change appends
        /// "*" and switches to the replace_ icon variant. Setting Handled stops the default
        /// painting of the cell.
        /// </summary>
        private static void DrawEntry(CustomDrawNodeCellEventArgs e, int iconId, string text, bool schemaChanged,
                                     Rectangle r, bool isEnabled)
        {
            e.Handled = true;
            using (var boldFont = new Font(e.Appearance.Font.FontFamily, e.Appearance.Font.SizeInPoints, FontStyle.Bold))
            {
                var fontToUse = e.Appearance.Font;
                if (iconId == 1)
                {
                    fontToUse = boldFont;
                }

                var imageTextRect = r;
                var imageRect = r;
                if (iconId >= 0)
                {
                    // The icon slot is 16 pixels wide; for example, a 200-pixel cell leaves a
                    // 184-pixel text rectangle starting 16 pixels to the right.
                    imageRect.Size = new Size(16, imageRect.Height);
                    imageTextRect.Offset(imageRect.Size.Width, 0);
                    imageTextRect.Width = r.Width - imageRect.Size.Width;
                }
                var format = new StringFormat(StringFormatFlags.NoWrap)
                                 {
                                     Alignment = StringAlignment.Near,
                                     LineAlignment = StringAlignment.Center,
                                     Trimming = StringTrimming.EllipsisCharacter
                                 };
                Brush textColorBrush = SystemBrushes.ControlText;
                if (!isEnabled)
                {
                    textColorBrush = SystemBrushes.GrayText;
                }

                if (schemaChanged)
                {
                    text += "*";
                }

                if (iconId >= 0)
                {
                    Image icon;
                    switch (iconId)
                    {
                        case 1:
                            icon = schemaChanged ? Resources.replace_table : Resources.Table;
                            break;
                        case 2:
                            icon = schemaChanged ? Resources.replace_key16_Grey : Resources.key16_Grey;
                            break;
                        case 3:
                            icon = schemaChanged ? Resources.replace_pk : Resources.pk;
                            break;
                        case 4:
                            icon = schemaChanged ? Resources.replace_column : Resources.column;
                            break;
                        case 5:
                            icon = schemaChanged ? Resources.replace_column : Resources.column;
                            break;
                        case 6:
                            icon = schemaChanged ? Resources.replace_computed_column : Resources.computed_column;
                            break;
                        case 7:
                            icon = schemaChanged ? Resources.replace_pkfk : Resources.pkfk;
                            break;
                        // Any id outside 1 to 7 falls back to the warning icon.
                        default:
                            icon = Resources.warning16;
                            break;
                    }
                    DrawImage(e.Graphics, icon, imageRect, isEnabled);
                }

                e.Graphics.DrawString(text, fontToUse, textColorBrush, imageTextRect, format);
                format.Dispose();
            }
        }

        /// <summary>
        /// Draws the image at its own pixel size at the rectangle's top-left corner; the
        /// rectangle's size does not scale it. When disabled, a color matrix turns it grey: each of
        /// R, G and B becomes 0.299R + 0.587G + 0.114B with alpha kept, so pure red (255, 0, 0)
        /// becomes about 76 in every channel.
        /// </summary>
        private static void DrawImage(Graphics gfx, Image image, Rectangle imageRect, bool isEnabled)
        {
            if (isEnabled)
            {
                gfx.DrawImage(image,
                              new Rectangle(imageRect.Left, imageRect.Top, image.Width, image.Height),
                              0, 0, image.Width, image.Height,
                              GraphicsUnit.Pixel);
            }
            else
            {
                var grayScaleMatrix = new ColorMatrix(
                    new[]
                        {
                            new[] {.299f, .299f, .299f, 0, 0},
                            new[] {.587f, .587f, .587f, 0, 0},
                            new[] {.114f, .114f, .114f, 0, 0},
                            new[] {0f, 0f, 0f, 1f, 0f},
                            new[] {0f, 0f, 0f, 0f, 0f}
                        });

                var imageAttributes = new ImageAttributes();
                imageAttributes.SetColorMatrix(grayScaleMatrix);

                gfx.DrawImage(image,
                              new Rectangle(imageRect.Left, imageRect.Top, image.Width, image.Height),
                              0, 0, image.Width, image.Height,
                              GraphicsUnit.Pixel,
                              imageAttributes);
                imageAttributes.Dispose();
            }
        }

        /// <summary>
        /// One line per message in the form "type: summary", each ended by a newline; an empty
        /// collection gives an empty string.
        /// </summary>
        private static string GetMessages(SDGMessages sdgMessages)
        {
            var messages = new StringBuilder();
            foreach (var message in sdgMessages)
            {
                messages.AppendLine(string.Format("{0}: {1}", message.SDGMessageType, message.Summary));
            }
            return messages.ToString();
        }

        /// <summary>
        /// Custom comparison for the Populate column: rows compare only by their table's Included
        /// flag, so in ascending order excluded tables come before included ones. Field rows carry
        /// their table and compare the same way. Rows without a table, and rows whose tables share
        /// the same flag, compare equal.
        /// </summary>
        private void OnPopulateColumnSort(object sender, CompareNodeValuesEventArgs eventArgs)
        {
            var table1 = eventArgs.Node1.GetValue("Table") as SDGTable;
            var table2 = eventArgs.Node2.GetValue("Table") as SDGTable;
            if ((table1 == null) || (table2 == null))
            {
                eventArgs.Result = 0;
            }
            else
            {
                var table1Included = table1.Included;
                var table2Included = table2.Included;

                if (table1Included && !table2Included)
                {
                    eventArgs.Result = 1;
                }
                else if (table2Included && !table1Included)
                {
                    eventArgs.Result = -1;
                }
                else
                {
                    eventArgs.Result = 0;
                }
            }
        }

        /// <summary>
        /// The null-conditional invoke does nothing when no handler is set.
        /// </summary>
        private void TableHasBeenModified(SDGTable table)
        {
            var handler = ModifiedHandler;
            handler?.Invoke(this, new ModifiedGeneratorDataEventArgs(table, null));
        }

        /// <summary>
        /// Handles table or field selections announced by the main form. Events whose sender is
        /// this control are skipped, so this tree's own focus changes are not applied back to it.
        /// </summary>
        private void OnTableFieldSelected(object sender, TableFieldSelectedEventArgs eventArgs)
        {
            if (sender != this)
            {
                OnTableFieldChanged(eventArgs.SDGTable, eventArgs.SDGField);
            }
        }

        /// <summary>
        /// Focuses the row for the given table or field and scrolls it into view. If the table is
        /// not in the tree, only m_CurrentTableClicked is cleared.
        /// </summary>
        private void OnTableFieldChanged(SDGTable table, SDGField field)
        {
            var treeListNode = FindTreeListNode(table, field);
            m_CurrentTableClicked = null;

            if (treeListNode != null)
            {
                var parentNode = treeListNode.ParentNode;
                if (parentNode != null)
                {
                    // The parent table row is brought into view first, then the field row itself.
                    m_Tree.MakeNodeVisible(parentNode);
                }
                m_Tree.FocusedNode = treeListNode;
                m_Tree.MakeNodeVisible(treeListNode);
            }
        }

        /// <summary>
        /// Searches the top-level rows for the table, then that table's children for the field.
        /// When the field is null or not among the children, the table row is returned; null means
        /// the table is not in the tree, for example because the filter hid it.
        /// </summary>
        private TreeListNode FindTreeListNode(SDGTable table, SDGField field)
        {
            foreach (TreeListNode treeNode in m_Tree.Nodes)
            {
                if (treeNode != null && (treeNode.GetValue("Table") as SDGTable) == table)
                {
                    if (field != null)
                    {
                        foreach (TreeListNode fieldNode in treeNode.Nodes)
                        {
                            if ((fieldNode.GetValue("Field") as SDGField) == field)
                            {
                                return fieldNode;
                            }
                        }
                    }

                    return treeNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first top-level row whose table name is among the selected names, or null.
        /// </summary>
        private TreeListNode GetNodeFrom(List<string> selectedTables)
        {
            foreach (TreeListNode node in m_Tree.Nodes)
            {
                var table = node.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    if (IsSelected(selectedTables, table))
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the current selection as fully qualified names. A selected field adds its own
        /// name to the result and its table's name to selectedTables; a selected table adds only to
        /// selectedTables. Duplicates are kept, since the lists are only searched with Any.
        /// </summary>
        private List<string> GetSelectedFieldsAndTables(out List<string> selectedTables)
        {
            var currentSelection = m_Tree.Selection;
            var selectedFields = new List<string>();
            selectedTables = new List<string>();
            foreach (TreeListNode selected in currentSelection)
            {
                var table = selected.GetValue("Table") as SDGTable;
                var field = selected.GetValue("Field") as SDGField;
                if (field != null)
                {
                    selectedFields.Add(field.FullyQualifiedName);
                    selectedTables.Add(field.SDGTable.FullyQualifiedName);
                }
                else if (table != null)
                {
                    selectedTables.Add(table.FullyQualifiedName);
                }
            }

            return selectedFields;
        }

        /// <summary>
        /// Chooses the checkbox image from m_CheckBoxImages for table rows: index 0 when excluded,
        /// 1 when included. Field rows get -1, which shows no image.
        /// </summary>
        private void GetSelectImages(object sender, GetSelectImageEventArgs e)
        {
            e.NodeImageIndex = -1;
            if (e.Node.GetDisplayText("Type") == "Table")
            {
                var table = e.Node.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    var value = table.Included ? CheckState.Checked : CheckState.Unchecked;
                    if (value == CheckState.Unchecked)
                    {
                        e.NodeImageIndex = 0;
                    }
                    else if (value == CheckState.Checked)
                    {
                        e.NodeImageIndex = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Refuses focus only for the node a checkbox click just toggled, then clears the guard so
        /// the next focus attempt is allowed.
        /// </summary>
        private void OnBeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
        {
            e.CanFocus = m_IgnoreFocusForNode == null || m_IgnoreFocusForNode != e.Node;
            m_IgnoreFocusForNode = null;
        }

        /// <summary>
        /// Works out the table and field of the newly focused row (both null when focus is cleared)
        /// and raises SelectedTableField outside a rebuild. m_CurrentTableClicked is updated either
        /// way.
        /// </summary>
        private void OnFocusNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            var node = e.Node;
            SDGTable table = null;
            SDGField field = null;
            if (node != null)
            {
                if (node.GetDisplayText("Type") == "Table")
                {
                    table = node.GetValue("Table") as SDGTable;
                }
                else
                {
                    field = node.GetValue("Field") as SDGField;
                    if (field != null)
                    {
                        table = field.SDGTable;
                    }
                }
            }

            if (SelectedTableField != null && !Initializing)
            {
                SelectedTableField(this, new TableFieldSelectedEventArgs(table, field));
            }
            m_CurrentTableClicked = table;
        }

        /// <summary>
        /// A left click on a table's checkbox toggles inclusion at once and marks that node, so the
        /// focus change the click would cause is suppressed.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var hitInfo = m_Tree.CalcHitInfo(new Point(e.X, e.Y));
                if (hitInfo.HitInfoType == HitInfoType.Checkbox)
                {
                    SetCheckedNode(hitInfo.Node);
                    m_IgnoreFocusForNode = hitInfo.Node;
                }
            }
        }

        /// <summary>
        /// Space toggles the focused row when it is a table row; field rows ignore it.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                SetCheckedNode(m_Tree.FocusedNode);
            }
        }

        /// <summary>
        /// Flips Included for a table row inside BeginUpdate/EndUpdate so the tree repaints once,
        /// then raises ModifiedHandler for that table. Field rows and null are ignored.
        /// </summary>
        private void SetCheckedNode(TreeListNode node)
        {
            if (node != null)
            {
                if (node.GetDisplayText("Type") == "Table")
                {
                    var table = node.GetValue("Table") as SDGTable;
                    if (table != null)
                    {
                        m_Tree.BeginUpdate();
                        table.Included = !table.Included;
                        m_Tree.EndUpdate();
                        TableHasBeenModified(table);
                    }
                }
            }
        }

        /// <summary>
        /// Includes every table row currently in the tree, so tables hidden by the filter keep
        /// their state. ModifiedHandler is then raised only for the tables of selected rows, not
        /// for every table changed.
        /// </summary>
        private void ClickIncludeAll(object sender, EventArgs e)
        {
            m_Tree.BeginUpdate();

            if (m_Project != null)
            {
                foreach (TreeListNode node in m_Tree.Nodes)
                {
                    var table = node.GetValue("Table") as SDGTable;
                    if (table != null)
                    {
                        table.Included = true;
                    }
                }
            }

            m_Tree.EndUpdate();
            UpdateSelectedTables();
        }

        /// <summary>
        /// Mirror of ClickIncludeAll that excludes the shown tables instead.
        /// </summary>
        private void ClickExcludeAll(object sender, EventArgs e)
        {
            m_Tree.BeginUpdate();

            if (m_Project != null)
            {
                foreach (TreeListNode node in m_Tree.Nodes)
                {
                    var table = node.GetValue("Table") as SDGTable;
                    if (table != null)
                    {
                        table.Included = false;
                    }
                }
            }

            m_Tree.EndUpdate();
            UpdateSelectedTables();
        }

        /// <summary>
        /// Flips Included for each shown table; for example, with A included and B excluded, A
        /// becomes excluded and B included.
        /// </summary>
        private void m_InverseSelection_Click(object sender, EventArgs e)
        {
            m_Tree.BeginUpdate();

            foreach (TreeListNode node in m_Tree.Nodes)
            {
                var table = node.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    table.Included = !table.Included;
                }
            }

            m_Tree.EndUpdate();
            UpdateSelectedTables();
        }

        /// <summary>
        /// Raises ModifiedHandler once per selected row that has a table. A selected field row
        /// reports its owning table, so a table is reported twice when it and one of its fields are
        /// both selected.
        /// </summary>
        private void UpdateSelectedTables()
        {
            foreach (TreeListNode selected in m_Tree.Selection)
            {
                var table = selected.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    TableHasBeenModified(table);
                }
            }
        }

        /// <summary>
        /// Subscribes to the main form's table and field selection only when a main form exists;
        /// OnTableFieldSelected then keeps this tree in step with it.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (Program.MainForm != null)
            {
                Program.MainForm.SelectedTableField += OnTableFieldSelected;
            }
        }

        #region TreeList GDI plus handling
        /// <summary>
        /// Custom painting is applied to four columns, chosen by AbsoluteIndex in the order the
        /// columns are added in InitializeComponent: 3 is Name, 5 Description, 6 Error and 7 the
        /// generator column. Table rows first get a light background unless selected, plus a top
        /// border line that separates each table from the previous table's fields.
        /// </summary>
        private void treeList1_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            var rect = e.Bounds;
            var originalForeColor = e.Appearance.ForeColor;
            var originalFont = e.Appearance.Font;

            Brush controlWindowBrush = SystemBrushes.ControlLightLight;
            using (var borderPen = new Pen(SystemColors.ControlLight, 1.0f))
            {
                if (e.Node.ParentNode == null)
                {
                    // Draw background color for parent node
                    if (!e.Node.Selected)
                    {
                        e.Graphics.FillRectangle(controlWindowBrush, rect);
                    }
                    e.Graphics.DrawLine(borderPen, rect.Left, rect.Top, rect.Right, rect.Top);
                }
            }


            switch (e.Column.AbsoluteIndex)
            {
                case 3:
                    DrawTableOrFieldName(e, rect);
                    break;
                case 5:
                    DrawDescription(e, rect);
                    break;
                case 6:
                    DrawWarningsColumn(e, rect);
                    break;
                case 7:
                    DrawGeneratorDescriptionColumn(e, rect);
                    break;
            }

            // Restores the appearance because DrawGeneratorDescriptionColumn replaces ForeColor
            // and Font, and the italic font it assigned has already been disposed by then.
            e.Appearance.ForeColor = originalForeColor;
            e.Appearance.Font = originalFont;
        }

        /// <summary>
        /// Error column: a field row shows its own messages and a table row shows the table's
        /// SDGAllMessages; both are greyed when the table is excluded.
        /// </summary>
        private void DrawWarningsColumn(CustomDrawNodeCellEventArgs e, Rectangle r)
        {
            if (e.Node.ParentNode != null)
            {
                var field = e.Node.GetValue("Field") as SDGField;
                if (field != null)
                {
                    CustomDrawWarning(r, e, field.SDGMessages, field.SDGTable.Included);
                }
            }
            else
            {
                var table = e.Node.GetValue("Table") as SDGTable;
                if (table != null)
                {
                    CustomDrawWarning(r, e, table.SDGAllMessages, table.Included);
                }
            }
        }

        /// <summary>
        /// Generator column, drawn in grey italics. For a field of an included table it shows the
        /// generator's display name, or "No generator available" in the error color when there is
        /// no generator and the field type is NoGeneratorFound. For an included table it shows the
        /// table type, "Not supported" in the error color, or the data source text for a mapped
        /// table that has one. Excluded tables and their fields stay blank.
        /// </summary>
        private void DrawGeneratorDescriptionColumn(CustomDrawNodeCellEventArgs e, Rectangle r)
        {
            var field = e.Node.GetValue("Field") as SDGField;
            var table = e.Node.GetValue("Table") as SDGTable;

            var fontToUse = new Font(e.Appearance.Font.FontFamily, e.Appearance.Font.SizeInPoints, FontStyle.Italic);

            var text = string.Empty;
            e.Appearance.ForeColor = SystemColors.ControlDark;
            e.Appearance.Font = fontToUse;
            // Field is tested before table because field rows store their table as well.
            if (field != null)
            {
                if (field.SDGTable.Included)
                {
                    if (field.GeneratorDetails == null)
                    {
                        if (field.SDGFieldType == SDGFieldType.NoGeneratorFound)
                        {
                            e.Appearance.ForeColor = m_ErrorColor;
                            text = "No generator available";
                        }
                    }
                    else
                    {
                        text = field.GeneratorDetails.DisplayName;
                    }
                }
            }
            else if (table != null && table.Included)
            {
                var tableInfo = table.SDGTableType.ToString();
                if (!table.IsTableSupported)
                {
                    tableInfo = "Not supported";
                    e.Appearance.ForeColor = m_ErrorColor;
                }
                else if (table.SDGTableType == SDGTableType.Mapped && table.TableDataSource != null)
                {
                    tableInfo = table.TableDataSource.ToString();
                }
                text = tableInfo;
            }
            var format = new StringFormat(StringFormatFlags.NoWrap)
                             {
                                 Alignment = StringAlignment.Near,
                                 LineAlignment = StringAlignment.Center,
                                 Trimming = StringTrimming.EllipsisCharacter
                             };
            e.Appearance.DrawString(e.Cache, text, r, format);
            format.Dispose();
            fontToUse.Dispose();
        }

        /// <summary>
        /// Draws the error icon when there is at least one error, or else the warning icon when
        /// there is a warning. With neither, it draws nothing and leaves Handled false so the
        /// default painting runs. The icon is inset one pixel top and bottom, and when Count
        /// exceeds 1 a "(n)" follows 6 pixels after it, such as "(3)" for three messages.
        /// </summary>
        private void CustomDrawWarning(Rectangle rect, CustomDrawEventArgs e, SDGMessages messages, bool isEnabled)
        {
            Image image = null;

            if (messages.NumberOfErrors > 0)
            {
                image = m_ErrorImage;
            }
            else if (messages.NumberOfWarnings > 0)
            {
                image = m_WarningImage;
            }

            if (image != null)
            {
                var rectImage = rect;
                rectImage.Width = image.Width;
                rectImage.Inflate(0, -1);
                DrawImage(e.Graphics, image, rectImage, isEnabled);

                rectImage = rect;
                rectImage.Offset(image.Width + 6, 0);
                var count = messages.Count;
                if (count > 1)
                {
                    e.Appearance.DrawString(e.Cache, string.Format("({0})", count), rectImage);
                }

                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Rechecks the label visibility whenever the control is resized.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            FilterChanged();
        }

        #region Treelist Context menu code

        /// <summary>
        /// Any mouse-up first clears the remembered table. A right-click on a cell then remembers
        /// that row's table (a field row gives its owning table) and opens the context menu at the
        /// screen mouse position.
        /// </summary>
        private void m_Tree_MouseUp(object sender, MouseEventArgs e)
        {
            m_CurrentTableClicked = null;
            var p = MousePosition;
            if (e.Button == MouseButtons.Right)
            {
                var hitInfo = m_Tree.CalcHitInfo(new Point(e.X, e.Y));
                if (hitInfo.HitInfoType == HitInfoType.Cell)
                {
                    m_CurrentTableClicked = hitInfo.Node.GetValue("Table") as SDGTable;
                    contextMenuStrip1.Show(p);
                }
            }
        }

        /// <summary>
        /// Includes every shown table except the remembered one, which is excluded. With no
        /// remembered table, every shown table is included because ReferenceEquals against null is
        /// false.
        /// </summary>
        private void SelectAllButThis(object sender, EventArgs e)
        {
            m_Tree.BeginUpdate();

            if (m_Project != null)
            {
                foreach (TreeListNode node in m_Tree.Nodes)
                {
                    var table = node.GetValue("Table") as SDGTable;
                    if (table != null)
                    {
                        table.Included = !ReferenceEquals(table, m_CurrentTableClicked);
                    }
                }
            }

            m_Tree.EndUpdate();
            UpdateSelectedTables();
        }

        /// <summary>
        /// Opens a script window titled with the remembered table's name; without a remembered
        /// table it does nothing.
        /// </summary>
        private void ShowCreationScript(object sender, EventArgs e)
        {
            if (m_CurrentTableClicked != null)
            {
                SQLScriptForm.Show("SQL Schema Creation Script " + m_CurrentTableClicked.FullyQualifiedName,
                                   m_CurrentTableClicked.SQLCreationScript());
            }
        }

        /// <summary>
        /// Refits the Name column whenever the tree's panel is resized.
        /// </summary>
        private void panel2_SizeChanged(object sender, EventArgs e)
        {
            DynamicallyResizeColFullName();
        }

        /// <summary>
        /// Gives the Name column whatever width the other visible columns and the scrollbar leave,
        /// minus one pixel. For example, a 470-pixel control with 217 pixels of other columns and a
        /// 17-pixel scrollbar gives 470 - 217 - 17 - 1 = 235.
        /// </summary>
        private void DynamicallyResizeColFullName()
        {
            var totalWidth = 0;
            foreach (TreeListColumn column in m_Tree.Columns)
            {
                if (column.Visible && column != colFullName)
                {
                    totalWidth += column.VisibleWidth;
                }
            }

            colFullName.Width = Width - totalWidth - VerticalScrollBarWidth - 1;
        }

        #endregion

        #region Component Designer generated code

        private IContainer components;
        private ImageList m_CheckBoxImages;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private Panel m_ToolbarPanel;
        private Button m_btnDisableAll;
        private Button m_btnEnableAll;
        private Panel panel2;
        /// <summary>
        /// The columns of this tree are added in InitializeComponent, and their order fixes the
        /// AbsoluteIndex values used by treeList1_CustomDrawNodeCell.
        /// </summary>
        private TreeList m_Tree;
        private TreeListColumn colFullName;
        private TreeListColumn colTable;
        private TreeListColumn colType;
        private TreeListColumn colDescription;
        private DatabaseFindControl m_FindEditControl;
        private Panel m_HeaderPanel;
        private Label m_DatabaseName;
        private Label m_ServerName;
        private TreeListColumn colField;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        /// <summary>
        /// Holds no text; its cell shows the select image that acts as the table checkbox, and it
        /// sorts through OnPopulateColumnSort.
        /// </summary>
        private TreeListColumn colPopulate;
        private Button m_InverseSelection;
        /// <summary>
        /// Column captioned Error, which GetActiveObjectInfo finds by caption and
        /// DrawWarningsColumn paints.
        /// </summary>
        private TreeListColumn treeListColumn1;
        private Label label1;
        private TreeListColumn colMappedDescription;
        private ToolTipController m_ToolTipController;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem showSQLCreationScriptToolStripMenuItem;
        private ToolStripMenuItem deselectAllToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem selectAllOtherTablesToolStripMenuItem;

        /// <summary>
        /// Disposes the components container, which owns the image list, context menu and tooltip
        /// controller, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the events. The Select All, Deselect All and Invert
        /// Selection buttons and the matching context menu entries go to the include, exclude and
        /// invert handlers. The tree's select-image, focus, paint, key and mouse events go to the
        /// handlers above, and the tooltip controller goes to GetActiveObjectInfo. The drawing and
        /// sorting code rely on the column order, the Custom sort mode on the Populate column and
        /// the checkbox image list set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(DatabaseTree));
            m_CheckBoxImages = new ImageList(components);
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            m_ToolbarPanel = new Panel();
            label1 = new Label();
            m_FindEditControl = new DatabaseFindControl();
            m_btnDisableAll = new Button();
            m_btnEnableAll = new Button();
            panel2 = new Panel();
            m_Tree = new TreeList();
            colTable = new TreeListColumn();
            colField = new TreeListColumn();
            colPopulate = new TreeListColumn();
            colFullName = new TreeListColumn();
            colType = new TreeListColumn();
            colDescription = new TreeListColumn();
            treeListColumn1 = new TreeListColumn();
            colMappedDescription = new TreeListColumn();
            contextMenuStrip1 = new ContextMenuStrip(components);
            deselectAllToolStripMenuItem = new ToolStripMenuItem();
            selectAllToolStripMenuItem = new ToolStripMenuItem();
            selectAllOtherTablesToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            showSQLCreationScriptToolStripMenuItem = new ToolStripMenuItem();
            m_ToolTipController = new ToolTipController(components);
            m_HeaderPanel = new Panel();
            pictureBox2 = new PictureBox();
            pictureBox1 = new PictureBox();
            m_DatabaseName = new Label();
            m_ServerName = new Label();
            m_InverseSelection = new Button();
            m_ToolbarPanel.SuspendLayout();
            panel2.SuspendLayout();
            ((ISupportInitialize) m_Tree).BeginInit();
            contextMenuStrip1.SuspendLayout();
            m_HeaderPanel.SuspendLayout();
            ((ISupportInitialize) pictureBox2).BeginInit();
            ((ISupportInitialize) pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // m_CheckBoxImages
            // 
            m_CheckBoxImages.ImageStream = (ImageListStreamer) resources.GetObject("m_CheckBoxImages.ImageStream");
            m_CheckBoxImages.TransparentColor = Color.Magenta;
            m_CheckBoxImages.Images.SetKeyName(0, "");
            m_CheckBoxImages.Images.SetKeyName(1, "");
            m_CheckBoxImages.Images.SetKeyName(2, "");
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Location = new Point(0, 0);
            barDockControlTop.Size = new Size(0, 0);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Location = new Point(0, 0);
            barDockControlBottom.Size = new Size(0, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Location = new Point(0, 0);
            barDockControlLeft.Size = new Size(0, 0);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Location = new Point(0, 0);
            barDockControlRight.Size = new Size(0, 0);
            // 
            // m_ToolbarPanel
            // 
            m_ToolbarPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ToolbarPanel.BackColor = Color.FromArgb(69, 69, 69);
            m_ToolbarPanel.Controls.Add(label1);
            m_ToolbarPanel.Controls.Add(m_FindEditControl);
            m_ToolbarPanel.Location = new Point(0, 30);
            m_ToolbarPanel.Margin = new Padding(0);
            m_ToolbarPanel.Name = "m_ToolbarPanel";
            m_ToolbarPanel.Size = new Size(470, 30);
            m_ToolbarPanel.TabIndex = 2;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            label1.ForeColor = SystemColors.ControlLightLight;
            label1.Location = new Point(3, 6);
            label1.Margin = new Padding(0);
            label1.Name = "label1";
            label1.Size = new Size(114, 16);
            label1.TabIndex = 1;
            label1.Text = "Tables to populate";
            // 
            // m_FindEditControl
            // 
            m_FindEditControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_FindEditControl.ForeColor = SystemColors.ControlLightLight;
            m_FindEditControl.History = (IList<string>) resources.GetObject("m_FindEditControl.History");
            m_FindEditControl.Location = new Point(163, 4);
            m_FindEditControl.Margin = new Padding(0);
            m_FindEditControl.Name = "m_FindEditControl";
            m_FindEditControl.ParentProject = null;
            m_FindEditControl.Size = new Size(304, 23);
            m_FindEditControl.TabIndex = 0;
            m_FindEditControl.TextColor = Color.White;
            // 
            // m_btnDisableAll
            // 
            m_btnDisableAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnDisableAll.BackColor = SystemColors.Control;
            m_btnDisableAll.Location = new Point(81, 432);
            m_btnDisableAll.Name = "m_btnDisableAll";
            m_btnDisableAll.Size = new Size(72, 23);
            m_btnDisableAll.TabIndex = 3;
            m_btnDisableAll.Text = "Deselect All";
            m_btnDisableAll.UseVisualStyleBackColor = false;
            m_btnDisableAll.Click += ClickExcludeAll;
            // 
            // m_btnEnableAll
            // 
            m_btnEnableAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_btnEnableAll.BackColor = SystemColors.Control;
            m_btnEnableAll.Location = new Point(3, 432);
            m_btnEnableAll.Name = "m_btnEnableAll";
            m_btnEnableAll.Size = new Size(72, 23);
            m_btnEnableAll.TabIndex = 2;
            m_btnEnableAll.Text = "Select All";
            m_btnEnableAll.UseVisualStyleBackColor = false;
            m_btnEnableAll.Click += ClickIncludeAll;
            // 
            // panel2
            // 
            panel2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel2.Controls.Add(m_Tree);
            panel2.Location = new Point(0, 60);
            panel2.Name = "panel2";
            panel2.Size = new Size(470, 369);
            panel2.TabIndex = 9;
            panel2.SizeChanged += panel2_SizeChanged;
            // 
            // m_Tree
            // 
            m_Tree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_Tree.Appearance.FocusedCell.BackColor = Color.FromArgb(255, 255, 192);
            m_Tree.Appearance.FocusedCell.Options.UseBackColor = true;
            m_Tree.Appearance.FocusedRow.BackColor = Color.FromArgb(255, 255, 192);
            m_Tree.Appearance.FocusedRow.ForeColor = Color.Black;
            m_Tree.Appearance.FocusedRow.Options.UseBackColor = true;
            m_Tree.Appearance.FocusedRow.Options.UseForeColor = true;
            m_Tree.Appearance.FooterPanel.BackColor = Color.FromArgb(210, 210, 210);
            m_Tree.Appearance.FooterPanel.BorderColor = Color.FromArgb(210, 210, 210);
            m_Tree.Appearance.FooterPanel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            m_Tree.Appearance.FooterPanel.ForeColor = Color.FromArgb(0, 0, 0);
            m_Tree.Appearance.FooterPanel.Options.UseBackColor = true;
            m_Tree.Appearance.FooterPanel.Options.UseBorderColor = true;
            m_Tree.Appearance.FooterPanel.Options.UseFont = true;
            m_Tree.Appearance.FooterPanel.Options.UseForeColor = true;
            m_Tree.Appearance.GroupButton.BackColor = Color.FromArgb(202, 202, 202);
            m_Tree.Appearance.GroupButton.BorderColor = Color.FromArgb(202, 202, 202);
            m_Tree.Appearance.GroupButton.ForeColor = Color.FromArgb(0, 0, 0);
            m_Tree.Appearance.GroupButton.Options.UseBackColor = true;
            m_Tree.Appearance.GroupButton.Options.UseBorderColor = true;
            m_Tree.Appearance.GroupButton.Options.UseForeColor = true;
            m_Tree.Appearance.GroupFooter.BackColor = Color.FromArgb(202, 202, 202);
            m_Tree.Appearance.GroupFooter.BorderColor = Color.FromArgb(202, 202, 202);
            m_Tree.Appearance.GroupFooter.ForeColor = Color.FromArgb(0, 0, 0);
            m_Tree.Appearance.GroupFooter.Options.UseBackColor = true;
            m_Tree.Appearance.GroupFooter.Options.UseBorderColor = true;
            m_Tree.Appearance.GroupFooter.Options.UseForeColor = true;
            m_Tree.Appearance.HeaderPanel.BackColor = Color.FromArgb(192, 192, 192);
            m_Tree.Appearance.HeaderPanel.BorderColor = Color.Silver;
            m_Tree.Appearance.HeaderPanel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            m_Tree.Appearance.HeaderPanel.ForeColor = Color.FromArgb(0, 0, 0);
            m_Tree.Appearance.HeaderPanel.Options.UseBackColor = true;
            m_Tree.Appearance.HeaderPanel.Options.UseBorderColor = true;
            m_Tree.Appearance.HeaderPanel.Options.UseFont = true;
            m_Tree.Appearance.HeaderPanel.Options.UseForeColor = true;
            m_Tree.Appearance.HideSelectionRow.BackColor = Color.FromArgb(255, 255, 192);
            m_Tree.Appearance.HideSelectionRow.ForeColor = Color.Black;
            m_Tree.Appearance.HideSelectionRow.Options.UseBackColor = true;
            m_Tree.Appearance.HideSelectionRow.Options.UseForeColor = true;
            m_Tree.Appearance.HorzLine.BackColor = Color.FromArgb(192, 192, 192);
            m_Tree.Appearance.HorzLine.ForeColor = Color.FromArgb(128, 128, 128);
            m_Tree.Appearance.HorzLine.Options.UseBackColor = true;
            m_Tree.Appearance.HorzLine.Options.UseForeColor = true;
            m_Tree.Appearance.Preview.BackColor = Color.LavenderBlush;
            m_Tree.Appearance.Preview.ForeColor = Color.MediumBlue;
            m_Tree.Appearance.Preview.Options.UseBackColor = true;
            m_Tree.Appearance.Preview.Options.UseForeColor = true;
            m_Tree.Appearance.Preview.Options.UseTextOptions = true;
            m_Tree.Appearance.Preview.TextOptions.VAlignment = VertAlignment.Top;
            m_Tree.Appearance.Row.BackColor = SystemColors.Window;
            m_Tree.Appearance.Row.ForeColor = Color.FromArgb(0, 0, 0);
            m_Tree.Appearance.Row.Options.UseBackColor = true;
            m_Tree.Appearance.Row.Options.UseForeColor = true;
            m_Tree.Appearance.SelectedRow.BackColor = Color.FromArgb(10, 10, 138);
            m_Tree.Appearance.SelectedRow.ForeColor = Color.FromArgb(255, 255, 255);
            m_Tree.Appearance.SelectedRow.Options.UseBackColor = true;
            m_Tree.Appearance.SelectedRow.Options.UseForeColor = true;
            m_Tree.Appearance.TreeLine.BackColor = Color.FromArgb(255, 255, 255);
            m_Tree.Appearance.TreeLine.ForeColor = Color.FromArgb(128, 128, 128);
            m_Tree.Appearance.TreeLine.Options.UseBackColor = true;
            m_Tree.Appearance.TreeLine.Options.UseForeColor = true;
            m_Tree.Appearance.VertLine.BackColor = Color.FromArgb(192, 192, 192);
            m_Tree.Appearance.VertLine.ForeColor = Color.FromArgb(128, 128, 128);
            m_Tree.Appearance.VertLine.Options.UseBackColor = true;
            m_Tree.Appearance.VertLine.Options.UseForeColor = true;
            m_Tree.Appearance.VertLine.Options.UseTextOptions = true;
            m_Tree.Appearance.VertLine.TextOptions.HAlignment = HorzAlignment.Near;
            m_Tree.Columns.AddRange(new[]
                                        {
                                            colTable, colField, colPopulate, colFullName, colType, colDescription,
                                            treeListColumn1, colMappedDescription
                                        });
            m_Tree.ContextMenuStrip = contextMenuStrip1;
            m_Tree.Location = new Point(0, 0);
            m_Tree.LookAndFeel.UseWindowsXPTheme = true;
            m_Tree.Margin = new Padding(0);
            m_Tree.Name = "m_Tree";
            m_Tree.OptionsBehavior.AutoChangeParent = false;
            m_Tree.OptionsBehavior.AutoSelectAllInEditor = false;
            m_Tree.OptionsBehavior.CloseEditorOnLostFocus = false;
            m_Tree.OptionsBehavior.Editable = false;
            m_Tree.OptionsBehavior.ExpandNodeOnDrag = false;
            m_Tree.OptionsBehavior.KeepSelectedOnClick = false;
            m_Tree.OptionsBehavior.ResizeNodes = false;
            m_Tree.OptionsBehavior.ShowToolTips = false;
            m_Tree.OptionsBehavior.SmartMouseHover = false;
            m_Tree.OptionsMenu.EnableColumnMenu = false;
            m_Tree.OptionsMenu.EnableFooterMenu = false;
            m_Tree.OptionsView.AutoCalcPreviewLineCount = true;
            m_Tree.OptionsView.AutoWidth = false;
            m_Tree.OptionsView.ShowFocusedFrame = false;
            m_Tree.OptionsView.ShowHorzLines = false;
            m_Tree.OptionsView.ShowIndentAsRowStyle = true;
            m_Tree.OptionsView.ShowIndicator = false;
            m_Tree.OptionsView.ShowVertLines = false;
            m_Tree.RowHeight = 18;
            m_Tree.SelectImageList = m_CheckBoxImages;
            m_Tree.Size = new Size(471, 369);
            m_Tree.TabIndex = 0;
            m_Tree.ToolTipController = m_ToolTipController;
            m_Tree.TreeLevelWidth = 12;
            m_Tree.GetSelectImage += GetSelectImages;
            m_Tree.BeforeFocusNode += OnBeforeFocusNode;
            m_Tree.FocusedNodeChanged += OnFocusNodeChanged;
            m_Tree.CustomDrawNodeCell += treeList1_CustomDrawNodeCell;
            m_Tree.KeyDown += OnKeyDown;
            m_Tree.MouseDown += OnMouseDown;
            m_Tree.MouseUp += m_Tree_MouseUp;
            // 
            // colTable
            // 
            colTable.AllNodesSummary = true;
            colTable.Caption = "Table";
            colTable.FieldName = "Table";
            colTable.MinWidth = 43;
            colTable.Name = "colTable";
            colTable.OptionsColumn.AllowEdit = false;
            colTable.OptionsColumn.AllowFocus = false;
            colTable.OptionsColumn.AllowMove = false;
            colTable.SummaryFooter = SummaryItemType.Count;
            colTable.Width = 167;
            // 
            // colField
            // 
            colField.Caption = "Field";
            colField.FieldName = "Field";
            colField.Name = "colField";
            // 
            // colPopulate
            // 
            colPopulate.Caption = "Populate";
            colPopulate.FieldName = "colPopulate";
            colPopulate.MinWidth = 58;
            colPopulate.Name = "colPopulate";
            colPopulate.OptionsColumn.AllowEdit = false;
            colPopulate.OptionsColumn.AllowMove = false;
            colPopulate.OptionsColumn.AllowSize = false;
            colPopulate.OptionsColumn.AllowSort = true;
            colPopulate.OptionsColumn.FixedWidth = true;
            colPopulate.SortMode = ColumnSortMode.Custom;
            colPopulate.Visible = true;
            colPopulate.VisibleIndex = 0;
            colPopulate.Width = 58;
            // 
            // colFullName
            // 
            colFullName.Caption = "Name";
            colFullName.FieldName = "FullName";
            colFullName.MinWidth = 43;
            colFullName.Name = "colFullName";
            colFullName.OptionsColumn.AllowEdit = false;
            colFullName.OptionsColumn.AllowFocus = false;
            colFullName.OptionsColumn.AllowMove = false;
            colFullName.OptionsColumn.AllowMoveToCustomizationForm = false;
            colFullName.OptionsColumn.AllowSort = true;
            colFullName.Visible = true;
            colFullName.VisibleIndex = 1;
            colFullName.Width = 167;
            // 
            // colType
            // 
            colType.Caption = "Type";
            colType.FieldName = "Type";
            colType.Name = "colType";
            colType.Width = 335;
            // 
            // colDescription
            // 
            colDescription.Caption = "Description";
            colDescription.FieldName = "Description";
            colDescription.MinWidth = 43;
            colDescription.Name = "colDescription";
            colDescription.OptionsColumn.AllowFocus = false;
            colDescription.OptionsColumn.AllowMove = false;
            colDescription.OptionsColumn.AllowMoveToCustomizationForm = false;
            colDescription.OptionsColumn.AllowSort = true;
            colDescription.OptionsColumn.ShowInCustomizationForm = false;
            colDescription.Visible = true;
            colDescription.VisibleIndex = 3;
            colDescription.Width = 119;
            // 
            // treeListColumn1
            // 
            treeListColumn1.Caption = "Error";
            treeListColumn1.FieldName = "Error";
            treeListColumn1.Name = "treeListColumn1";
            treeListColumn1.OptionsColumn.AllowFocus = false;
            treeListColumn1.OptionsColumn.AllowMove = false;
            treeListColumn1.OptionsColumn.AllowMoveToCustomizationForm = false;
            treeListColumn1.OptionsColumn.AllowSort = false;
            treeListColumn1.OptionsColumn.ShowInCustomizationForm = false;
            treeListColumn1.Visible = true;
            treeListColumn1.VisibleIndex = 2;
            treeListColumn1.Width = 40;
            // 
            // colMappedDescription
            // 
            colMappedDescription.FieldName = "colMappedDescription";
            colMappedDescription.Name = "colMappedDescription";
            colMappedDescription.OptionsColumn.AllowFocus = false;
            colMappedDescription.OptionsColumn.AllowMove = false;
            colMappedDescription.OptionsColumn.AllowMoveToCustomizationForm = false;
            colMappedDescription.OptionsColumn.AllowSort = false;
            colMappedDescription.OptionsColumn.ShowInCustomizationForm = false;
            colMappedDescription.Visible = true;
            colMappedDescription.VisibleIndex = 4;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[]
                                                 {
                                                     deselectAllToolStripMenuItem, selectAllToolStripMenuItem,
                                                     selectAllOtherTablesToolStripMenuItem, toolStripSeparator1,
                                                     showSQLCreationScriptToolStripMenuItem
                                                 });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.RenderMode = ToolStripRenderMode.System;
            contextMenuStrip1.ShowImageMargin = false;
            contextMenuStrip1.ShowItemToolTips = false;
            contextMenuStrip1.Size = new Size(229, 98);
            // 
            // deselectAllToolStripMenuItem
            // 
            deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            deselectAllToolStripMenuItem.Size = new Size(228, 22);
            deselectAllToolStripMenuItem.Text = "&Deselect All";
            deselectAllToolStripMenuItem.Click += ClickExcludeAll;
            // 
            // selectAllToolStripMenuItem
            // 
            selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            selectAllToolStripMenuItem.Size = new Size(228, 22);
            selectAllToolStripMenuItem.Text = "Select &All";
            selectAllToolStripMenuItem.Click += ClickIncludeAll;
            // 
            // selectAllOtherTablesToolStripMenuItem
            // 
            selectAllOtherTablesToolStripMenuItem.Name = "selectAllOtherTablesToolStripMenuItem";
            selectAllOtherTablesToolStripMenuItem.Size = new Size(228, 22);
            selectAllOtherTablesToolStripMenuItem.Text = "Select All Other &Tables";
            selectAllOtherTablesToolStripMenuItem.Click += SelectAllButThis;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(225, 6);
            // 
            // showSQLCreationScriptToolStripMenuItem
            // 
            showSQLCreationScriptToolStripMenuItem.Name = "showSQLCreationScriptToolStripMenuItem";
            showSQLCreationScriptToolStripMenuItem.Size = new Size(228, 22);
            showSQLCreationScriptToolStripMenuItem.Text = "Show SQL Schema Creation Script";
            showSQLCreationScriptToolStripMenuItem.Click += ShowCreationScript;
            // 
            // m_ToolTipController
            // 
            m_ToolTipController.AutoPopDelay = 10000;
            m_ToolTipController.IconSize = ToolTipIconSize.Small;
            m_ToolTipController.InitialDelay = 1000;
            m_ToolTipController.ReshowDelay = 200;
            m_ToolTipController.Rounded = true;
            m_ToolTipController.ShowBeak = true;
            m_ToolTipController.ToolTipLocation = ToolTipLocation.TopCenter;
            m_ToolTipController.ToolTipType = ToolTipType.Standard;
            m_ToolTipController.GetActiveObjectInfo += GetActiveObjectInfo;
            // 
            // m_HeaderPanel
            // 
            m_HeaderPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_HeaderPanel.BackColor = Color.FromArgb(58, 58, 58);
            m_HeaderPanel.Controls.Add(pictureBox2);
            m_HeaderPanel.Controls.Add(pictureBox1);
            m_HeaderPanel.Controls.Add(m_DatabaseName);
            m_HeaderPanel.Controls.Add(m_ServerName);
            m_HeaderPanel.Location = new Point(0, 0);
            m_HeaderPanel.Margin = new Padding(0);
            m_HeaderPanel.Name = "m_HeaderPanel";
            m_HeaderPanel.Size = new Size(470, 30);
            m_HeaderPanel.TabIndex = 1;
            // 
            // pictureBox2
            // 
            pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBox2.Image = (Image) resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new Point(299, 6);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(16, 16);
            pictureBox2.TabIndex = 3;
            pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image) resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(7, 6);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(16, 16);
            pictureBox1.TabIndex = 2;
            pictureBox1.TabStop = false;
            // 
            // m_DatabaseName
            // 
            m_DatabaseName.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_DatabaseName.AutoSize = true;
            m_DatabaseName.Font = new Font("Tahoma", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            m_DatabaseName.ForeColor = SystemColors.ControlLightLight;
            m_DatabaseName.Location = new Point(320, 6);
            m_DatabaseName.Name = "m_DatabaseName";
            m_DatabaseName.Size = new Size(114, 18);
            m_DatabaseName.TabIndex = 1;
            m_DatabaseName.Text = "Database Name";
            // 
            // m_ServerName
            // 
            m_ServerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            m_ServerName.AutoEllipsis = true;
            m_ServerName.Font = new Font("Tahoma", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            m_ServerName.ForeColor = SystemColors.ControlLightLight;
            m_ServerName.Location = new Point(27, 6);
            m_ServerName.Name = "m_ServerName";
            m_ServerName.Size = new Size(266, 18);
            m_ServerName.TabIndex = 0;
            m_ServerName.Text = "Server";
            // 
            // m_InverseSelection
            // 
            m_InverseSelection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_InverseSelection.BackColor = SystemColors.Control;
            m_InverseSelection.Location = new Point(159, 432);
            m_InverseSelection.Name = "m_InverseSelection";
            m_InverseSelection.Size = new Size(94, 23);
            m_InverseSelection.TabIndex = 4;
            m_InverseSelection.Text = "Invert Selection";
            m_InverseSelection.UseVisualStyleBackColor = false;
            m_InverseSelection.Click += m_InverseSelection_Click;
            // 
            // DatabaseTree
            // 
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(m_InverseSelection);
            Controls.Add(m_btnDisableAll);
            Controls.Add(m_btnEnableAll);
            Controls.Add(m_HeaderPanel);
            Controls.Add(panel2);
            Controls.Add(m_ToolbarPanel);
            Controls.Add(barDockControlTop);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Name = "DatabaseTree";
            Size = new Size(470, 460);
            Load += OnLoad;
            SizeChanged += OnSizeChanged;
            m_ToolbarPanel.ResumeLayout(false);
            m_ToolbarPanel.PerformLayout();
            panel2.ResumeLayout(false);
            ((ISupportInitialize) m_Tree).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            m_HeaderPanel.ResumeLayout(false);
            m_HeaderPanel.PerformLayout();
            ((ISupportInitialize) pictureBox2).EndInit();
            ((ISupportInitialize) pictureBox1).EndInit();
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Orders tables by fully qualified name, ordinally and ignoring case; any item that is not
        /// an SDGTable throws on the cast.
        /// </summary>
        private class ToStringComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                return string.Compare(((SDGTable) x).FullyQualifiedName, ((SDGTable) y).FullyQualifiedName,
                                      StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Result of Match. No-match and table-match results are shared instances, while a field
        /// match is a new instance carrying the matching field, which RepopulateTree compares by
        /// reference.
        /// </summary>
        private class MatchFound
        {
            private MatchFound(MatchType matchType)
            {
                MatchType = matchType;
            }

            private MatchFound(SDGField field)
            {
                MatchType = MatchType.Field;
                Field = field;
            }

            public MatchType MatchType { get; }

            public SDGField Field { get; }

            public static MatchFound NoMatchFound { get; } = new MatchFound(MatchType.NoMatch);

            public static MatchFound TableMatchFound { get; } =
                                         new MatchFound(MatchType.Table);

            public static MatchFound CreateFieldMatch(SDGField sdgField)
            {
                return new MatchFound(sdgField);
            }
        }

        /// <summary>
        /// Kinds of filter hit: Table means the table's own name matched, Field means only a field
        /// name did.
        /// </summary>
        private enum MatchType
        {
            NoMatch,
            Field,
            Table
        }
    }
}
