/*
 * A Windows Forms list of snippets with a context menu and keyboard shortcuts that raise events
 * instead of changing snippets itself. SetSnippets rebuilds the rows from view models. It keeps
 * those whose shortcut or description contains the filter, ignoring case, and sorts them by the
 * first column. The Owner column is shown only when sharing is available or a listed snippet is
 * shared. Selection changes report the single selected view model, or null for zero or several
 * rows. ReadOnlyCheck and PlatformAvailabilityCheck must be assigned before SetSnippets runs or
 * the context menu opens, because both are invoked directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Resources;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    internal sealed class SnippetGrid : UserControl
    {
        /// <summary>
        /// Raised with the one selected view model, or with null when no row or several rows are
        /// selected.
        /// </summary>
        public event Action<SnippetViewModel> SelectedItemChanged;
        /// <summary>
        /// Raised by the Delete key or the context menu; handlers read SelectedViewModels or
        /// SelectedIndices to find the rows involved.
        /// </summary>
        public event Action DeletingItems;
        public event Action SharingItems;
        public event Action UnsharingItems;
        public event Action EditingSelectedItem;

        /// <summary>
        /// Held as a field so ShowHideOwnerColumn can remove and re-add this same header as sharing
        /// visibility changes.
        /// </summary>
        private readonly ColumnHeader _ownerColumn;

        /// <summary>
        /// Owns the context menu, so disposing it in Dispose also releases the menu.
        /// </summary>
        private IContainer components;
        private SortableListView _listView;
        private ContextMenuStrip _contextMenu;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem shareToolStripMenuItem;
        private ToolStripMenuItem unshareToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem selectallToolStripMenuItem;

        /// <summary>Gets the <see cref="SnippetListViewItem"/>s selected indices</summary>
        public System.Collections.Generic.IEnumerable<int> SelectedIndices => _listView.SelectedIndices;
        /// <summary>
        /// Maps the selected rows back to the view models they were built from.
        /// </summary>
        public System.Collections.Generic.IEnumerable<SnippetViewModel> SelectedViewModels => _listView.SelectedItems.Cast<SnippetListViewItem>().Select(x => x.Snippet);

        /// <summary>
        /// Tells whether a snippet is read-only; Delete and Unshare are enabled only if some
        /// selected snippet is not.
        /// </summary>
        public System.Func<Snippet, bool> ReadOnlyCheck { get; set; }
        
        /// <summary>
        /// Tells whether sharing is available; it drives the Share and Unshare items and whether
        /// the Owner column is shown.
        /// </summary>
        public System.Func<bool> PlatformAvailabilityCheck { get; set; }

        public SnippetGrid()
        {
            InitializeComponent();
            // Image 0 is the shared marker that SetSnippets puts on shared rows.
            var imageList = new ImageList
            {
                ImageSize = new Size(20, 16)
            };
            imageList.Images.Add(Resources.Images.Shared);
            _listView.SmallImageList = imageList;
            using (_listView.AddingColumns())
            {
                _listView.Columns.Add(new ColumnHeader { Text = "Snippet", Width = 200 });
                _listView.Columns.Add(new ColumnHeader { Text = "Description", Width = 200 });
            }
            // It is added outside the AddingColumns block, and SetSnippets later removes or
            // re-adds this instance.
            _ownerColumn = new ColumnHeader { Text = "Owner", Width = 0 };  // Starts out hidden.
            _listView.Columns.Add(_ownerColumn);
            _listView.DoubleClick += OnListViewDoubleClick;

            _listView.Select();
        }

        /// <summary>Sets the snippets in the grid.</summary>
        public void SetSnippets(System.Collections.Generic.IEnumerable<SnippetViewModel> snippetViewModels, string filter)
        {
            try
            {
                // Redrawing is suspended while the list is rebuilt, and the finally block resumes
                // it even if filtering or sorting throws.
                _listView.BeginUpdate();

                _listView.Items.Clear();

                // Materialised once so the shared check and the add loop see the same rows; e.g.
                // filter "sel" keeps shortcut "ssf" if its description is "SELECT * FROM".
                var snippetListItems = snippetViewModels.Where(s => IsMatch(s, filter)).Select(s => new SnippetListViewItem(s)).ToList();

                var anyShared = snippetListItems.Any(m => m.Snippet.IsShared);
                ShowHideOwnerColumn(anyShared);

                foreach (var snippetListItem in snippetListItems)
                {
                    if (snippetListItem.Snippet.IsShared)
                    {
                        snippetListItem.ImageIndex = 0;
                    }
                    _listView.Items.Add(snippetListItem);
                }
                
                // Rows are added in input order, so the list is re-sorted by the Snippet column
                // after each rebuild.
                _listView.SortColumn(0, true);                
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        private void ShowHideOwnerColumn(bool sharedSnippetsExist)
        {
            // Sharing availability alone is enough to show the column, and so is a single shared
            // row when sharing is unavailable.
            var shouldExist = PlatformAvailabilityCheck() || sharedSnippetsExist;
            // Checking membership first keeps the header from being added twice or removed when it
            // is absent.
            var columnExists = _listView.Columns.Contains(_ownerColumn);

            if (shouldExist && !columnExists)
            {
                _listView.Columns.Add(_ownerColumn);
            }
            else if (!shouldExist && columnExists)
            {
                _listView.Columns.Remove(_ownerColumn);
            }
        }

        /// <summary>Determine whether the snippet view model should be visible, based on the current filter string.</summary>
        private static bool IsMatch(SnippetViewModel viewModel, string filter)
        {
            // A null or empty filter keeps every snippet.
            return string.IsNullOrEmpty(filter)
                   || viewModel.Shortcut.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) >= 0
                   || viewModel.Description.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>Selects the snippet at the index supplied.</summary>
        public void SetSelectedIndex(int index)
        {
            // Without this guard the clamp below would give -1 for an empty list.
            if (!_listView.Items.Any())
            {
                return;
            }

            // Indices past the end select the last row, e.g. index 7 in a 5-row list selects row
            // 4; callers must not pass a negative index.
            index = Math.Min(index, _listView.Items.Count - 1);

            var toBeSelected = _listView.Items[index];

            // Clearing first leaves exactly one row selected, so the last SelectedItemChanged
            // reports that row.
            _listView.SelectedIndices.Clear();
            _listView.SelectedIndices.Add(index);
            _listView.FocusedItem = toBeSelected; // Required to avoid a bug where you need to click twice to start sorting.
            toBeSelected.EnsureVisible();
        }

        /// <summary>Selects the snippet in the grid with the shortcut <paramref name="shortcut"/>.</summary>
        public void SetSelectedSnippet(string shortcut)
        {
            // A linear search by exact, case-sensitive shortcut: the first match wins, and with no
            // match the selection is left unchanged.
            foreach (ListViewItem item in _listView.Items)
            {
                var viewModel = (SnippetListViewItem)item;
                if (viewModel.Snippet.Shortcut != shortcut)
                {
                    continue;
                }

                // Index is the row's position after sorting, which is what SetSelectedIndex
                // expects.
                SetSelectedIndex(viewModel.Index);
                return;
            }
        }

        /// <summary>
        /// Runs the edit, then scrolls so the row position that was at the top is at the top again;
        /// the position is matched, not the snippet.
        /// </summary>
        public void MaintainScrollPosition(Action editSnippets)
        {
            // The position is taken before the edit. If the list then has fewer rows, or there was
            // no top item, the lookup below throws and the scroll stays where it is.
            var scrollIndex = _listView.Items.IndexOf(_listView.TopItem);

            editSnippets();

            try
            {
                _listView.TopItem = _listView.Items[scrollIndex];
            }
            catch (Exception)
            {
                // Bit of a hack.  Comes from the fact there's no way of determining whether we'll be out
                // of range beforehand.
            }
        }

        private void OnListViewDoubleClick(object sender, EventArgs e)
        {
            OnEditingSelectedItem();
        }

        private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            var indices = _listView.SelectedIndices;
            // Both no selection and multiple selection report null, so listeners only follow a
            // single snippet.
            if (indices.Count == 1)
            {
                var viewModel = ((SnippetListViewItem)_listView.Items[indices[0]]).Snippet;
                OnSelectedItemChanged(viewModel);
                return;
            }
            OnSelectedItemChanged(null);
        }

        private void OnSelectedItemChanged(SnippetViewModel viewModel)
        {
            SelectedItemChanged?.Invoke(viewModel);
        }

        /// <summary>
        /// Return, Delete and Ctrl+A are the same three keys that ProcessDialogKey acts on.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                return true;
            }

            if (keyData == Keys.Delete)
            {
                return true;
            }

            if (keyData == (Keys.A | Keys.Control))
            {
                return true;
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Each row is selected one at a time; once two or more rows are selected, the selection
        /// handler reports null.
        /// </summary>
        private void SelectAll()
        {
            foreach (ListViewItem item in _listView.Items)
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// Keys from the focused list view reach this handler through its parent chain; the three
        /// shortcuts return true to end processing, and any other key goes to the base.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Control | Keys.A:
                    SelectAll();
                    return true;
                case Keys.Delete:
                    OnDeletingItems();
                    return true;
                case Keys.Return:
                    OnEditingSelectedItem();
                    return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        private void OnDeletingItems()
        {
            DeletingItems?.Invoke();
        }

        private void OnSharingItems()
        {
            SharingItems?.Invoke();
        }

        private void OnUnsharingItems()
        {
            UnsharingItems?.Invoke();
        }

        /// <summary>
        /// Menu clicks go through ErrorReporterWithUI.Do, while the keyboard path in
        /// ProcessDialogKey raises the same events directly.
        /// </summary>
        private void ContextMenuOnEditClicked(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => OnEditingSelectedItem());
        }

        private void OnEditingSelectedItem()
        {
            EditingSelectedItem?.Invoke();
        }

        private void ContextMenuOnDeleteClicked(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => OnDeletingItems());
        }

        private void ContextMenuOnShareClicked(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => OnSharingItems());
        }

        private void ContextMenuOnUnshareClicked(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => OnUnsharingItems());
        }

        private void ContextMenuOnSelectAllClicked(object sender, EventArgs e)
        {
            ErrorReporterWithUI.Do(() => SelectAll());
        }

        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // Delete is enabled if any selected snippet is writable, e.g. two selected with one
            // read-only still enables it.
            var canDelete = _listView.SelectedItems.Cast<SnippetListViewItem>().Select(x => x.Snippet.GetSnippet()).Any(s => !ReadOnlyCheck(s));
            var anyItemSelected = _listView.SelectedIndices.Any();
            var snippetsToProcess = SelectedViewModels.ToList();
            // True only when every selected snippet is shared, or every one is unshared; an empty
            // selection makes both true.
            var anySharedSnippetsSelected = snippetsToProcess.All(m => m.IsShared);
            var anyUnsharedSnippetsSelected = snippetsToProcess.All(m => !m.IsShared);

            editToolStripMenuItem.Enabled = _listView.SelectedIndices.Count == 1;
            deleteToolStripMenuItem.Enabled = canDelete;
            // Select All is disabled only when every row is already selected, which includes an
            // empty list.
            selectallToolStripMenuItem.Enabled = _listView.SelectedIndices.Count != _listView.Items.Count;
            // A mix of shared and unshared rows enables both Share and Unshare, the latter only if
            // a selected snippet is writable.
            shareToolStripMenuItem.Enabled = anyItemSelected && !anySharedSnippetsSelected;
            unshareToolStripMenuItem.Enabled = canDelete && !anyUnsharedSnippetsSelected;
            // Without sharing, the share items and the separator above them are hidden, whatever
            // enabled state was set above.
            var platformAvailable = PlatformAvailabilityCheck();
            shareToolStripMenuItem.Visible = platformAvailable;
            unshareToolStripMenuItem.Visible = platformAvailable;
            toolStripSeparator1.Visible = platformAvailable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Connects list selection to OnListViewSelectedIndexChanged and the menu's Opening event
        /// to OnContextMenuOpening, so item states are recomputed each time the menu opens.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _listView = new SortableListView();
            _contextMenu = new ContextMenuStrip(components);
            editToolStripMenuItem = new ToolStripMenuItem();
            deleteToolStripMenuItem = new ToolStripMenuItem();
            shareToolStripMenuItem = new ToolStripMenuItem();
            unshareToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripSeparator2 = new ToolStripSeparator();
            selectallToolStripMenuItem = new ToolStripMenuItem();
            _contextMenu.SuspendLayout();
            SuspendLayout();

            _listView.ContextMenuStrip = _contextMenu;
            _listView.Dock = DockStyle.Fill;
            _listView.ExpandLastColumn = true;
            _listView.FullRowSelect = true;
            _listView.HideSelection = false;
            _listView.ListViewItemSorter = null;
            _listView.Location = new Point(0, 0);
            _listView.Margin = new Padding(0);
            _listView.Name = "_listView";
            _listView.Size = new Size(150, 150);
            _listView.TabIndex = 1;
            _listView.TabStop = false;
            _listView.UseCompatibleStateImageBehavior = false;
            _listView.View = View.Details;
            _listView.SelectedIndexChanged += OnListViewSelectedIndexChanged;

            _contextMenu.Items.AddRange(new ToolStripItem[]
            {
                editToolStripMenuItem,
                deleteToolStripMenuItem,
                toolStripSeparator1,
                shareToolStripMenuItem,
                unshareToolStripMenuItem,
                toolStripSeparator2,
                selectallToolStripMenuItem
            });
            _contextMenu.Name = "ContextMenu";
            _contextMenu.RenderMode = ToolStripRenderMode.System;
            _contextMenu.Size = new Size(153, 98);
            _contextMenu.Opening += OnContextMenuOpening;

            editToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new Size(152, 22);
            editToolStripMenuItem.Text = "&Edit...";
            editToolStripMenuItem.Click += ContextMenuOnEditClicked;

            deleteToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            deleteToolStripMenuItem.Size = new Size(152, 22);
            deleteToolStripMenuItem.Text = "&Delete";
            deleteToolStripMenuItem.Click += ContextMenuOnDeleteClicked;

            shareToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            shareToolStripMenuItem.Name = "shareToolStripMenuItem";
            shareToolStripMenuItem.Size = new Size(152, 22);
            shareToolStripMenuItem.Text = "&Share";
            shareToolStripMenuItem.Click += ContextMenuOnShareClicked;

            unshareToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            unshareToolStripMenuItem.Name = "unshareToolStripMenuItem";
            unshareToolStripMenuItem.Size = new Size(152, 22);
            unshareToolStripMenuItem.Text = "&Unshare";
            unshareToolStripMenuItem.Click += ContextMenuOnUnshareClicked;

            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(149, 6);

            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(149, 6);

            selectallToolStripMenuItem.Name = "selectallToolStripMenuItem";
            selectallToolStripMenuItem.Size = new Size(152, 22);
            selectallToolStripMenuItem.Text = "Select &All";
            selectallToolStripMenuItem.Click += ContextMenuOnSelectAllClicked;

            Controls.Add(_listView);
            Margin = new Padding(0);
            Name = "SnippetGrid";
            _contextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// A row bound to one view model: the shortcut fills the first column, with Description and
        /// Owner as subitems to match the three headers.
        /// </summary>
        private class SnippetListViewItem : ListViewItem
        {
            public SnippetViewModel Snippet { get; }

            public SnippetListViewItem(SnippetViewModel snippet)
            {
                // Null is rejected because the filtering, selection and menu code all read Snippet
                // from rows.
                Snippet = snippet ?? throw new ArgumentNullException(nameof(snippet));

                Text = snippet.Shortcut;
                SubItems.Add(snippet.Description);
                SubItems.Add(snippet.Owner);
            }

            public override string ToString()
            {
                return $"{Snippet.Shortcut}\t{Snippet.Description}";
            }
        }
    }
}
