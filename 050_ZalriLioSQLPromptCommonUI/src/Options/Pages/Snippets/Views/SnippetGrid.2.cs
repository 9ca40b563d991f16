/*
 * Lists snippet view models in a two-column list (shortcut, then description) narrowed by a search
 * filter, and turns selection changes, double-clicks, keys and context-menu clicks into events for
 * a host. The host fills the list with SetSnippets, restores selection with SetSelectedIndex or
 * SetSelectedSnippet, and reads SelectedViewModels when an edit, delete, share or unshare event
 * fires. Each row keeps its view model, so selected rows map straight back to snippets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Controls;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Platform.Client;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views
{
    internal sealed partial class SnippetGrid : UserControl
    {
        /// <summary>
        /// Raised with the single selected snippet, or with null when no rows or several rows are
        /// selected.
        /// </summary>
        public event Action<SnippetViewModel> SelectedItemChanged;
        /// <summary>
        /// These events carry no data; handlers read SelectedViewModels or SelectedIndices to find
        /// the rows to act on.
        /// </summary>
        public event Action DeletingItems;
        public event Action SharingItems;
        public event Action UnsharingItems;
        public event Action EditingSelectedItem;

        public SnippetGrid()
        {
            InitializeComponent();

            // The image list, and with it the shared icon at index 0 that SetSnippets assigns, is
            // created only when the platform is available.
            if (PlatformClient.IsPlatformAvailable)
            {
                var imageList = new ImageList {ImageSize = new Size(20, 16)};
                imageList.Images.Add(ResourceCache<Icons>.GetBitmap(nameof(Icons.Shared)));
                _listView.SmallImageList = imageList;
            }

            using (_listView.AddingColumns())
            {
                _listView.Columns.Add(new ColumnHeader {Text = "Snippet", Width = 200});
                _listView.Columns.Add(new ColumnHeader {Text = "Description", Width = 200});
            }

            _listView.DoubleClick += OnListViewDoubleClick;

            _listView.Select();
        }

        public IEnumerable<int> SelectedIndices => _listView.SelectedIndices;
        public IEnumerable<SnippetViewModel> SelectedViewModels => _listView.SelectedItems.Cast<SnippetListViewItem>().Select(x => x.Snippet);

        /// <summary>
        /// Rebuilds every row: clears the list, adds the snippets that pass IsMatch, then re-sorts
        /// on the first column; the finally block re-enables drawing even if building a row throws.
        /// </summary>
        public void SetSnippets(IEnumerable<SnippetViewModel> snippetViewModels, string filter)
        {
            try
            {
                _listView.BeginUpdate();
                _listView.Items.Clear();

                foreach (var x in snippetViewModels.Where(s => IsMatch(s, filter)).Select(s => new SnippetListViewItem(s)))
                {
                    if (x.Snippet.IsShared) x.ImageIndex = 0;
                    _listView.Items.Add(x);
                }

                _listView.SortColumn(0, true);
            }
            finally
            {
                _listView.EndUpdate();
            }
        }

        /// <summary>
        /// A null or empty filter keeps every snippet; otherwise the filter must occur
        /// case-insensitively in the shortcut or the description, e.g. "sel" keeps a snippet whose
        /// description contains "Select".
        /// </summary>
        private static bool IsMatch(SnippetViewModel viewModel, string filter)
        {
            return String.IsNullOrEmpty(filter)
                || viewModel.Shortcut.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) >= 0
                || viewModel.Description.IndexOf(filter, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Selects exactly one row, focuses it and scrolls it into view; an index past the end is
        /// clamped to the last row, e.g. 7 with 5 rows selects row 4.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            if (!_listView.Items.Any()) return;

            index = Math.Min(index, _listView.Items.Count - 1);
            var itemToSelect = _listView.Items[index];
            _listView.SelectedIndices.Clear();
            _listView.SelectedIndices.Add(index);
            _listView.FocusedItem = itemToSelect;
            itemToSelect.EnsureVisible();
        }

        /// <summary>
        /// Searches only the rows the filter left in the list, compares case-sensitively and
        /// selects the first match; if nothing matches, the selection is unchanged.
        /// </summary>
        public void SetSelectedSnippet(string shortcut)
        {
            foreach (SnippetListViewItem item in _listView.Items)
            {
                if (item.Snippet.Shortcut == shortcut)
                {
                    SetSelectedIndex(item.Index);
                    break;
                }
            }
        }

        /// <summary>
        /// Saves the index of the first visible row, runs the caller's edit, then scrolls that same
        /// index back to the top.
        /// </summary>
        public void MaintainScrollPosition(Action editSnippets)
        {
            var topItemIndex = _listView.Items.IndexOf(_listView.TopItem);
            editSnippets();
            try
            {
                // This is a bit rude as it prevents the user scrolling around, but actually it makes it less confusing as the snippets being
                // edited / deleted are all highlighted
                _listView.TopItem = _listView.Items[topItemIndex];
            }
            catch (Exception)
            {
                // Sometimes the list shrinks as we add/remove items and this causes a crash.
            }
        }

        private void OnListViewDoubleClick(object sender, EventArgs e)
        {
            OnEditingSelectedItem();
        }

        /// <summary>
        /// Only a single selection passes a snippet on.
        /// </summary>
        private void OnListViewSelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedIndices = _listView.SelectedIndices;
            if (selectedIndices.Count == 1)
            {
                var item = (SnippetListViewItem) _listView.Items[selectedIndices[0]];
                var viewModel = item.Snippet;
                OnSelectedItemChanged(viewModel);
            }
            else
            {
                OnSelectedItemChanged(null);
            }
        }

        private void OnSelectedItemChanged(SnippetViewModel viewModel)
        {
            SelectedItemChanged?.Invoke(viewModel);
        }

        /// <summary>
        /// Marks as input keys the same three keys that ProcessDialogKey acts on.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Return:
                case Keys.Delete:
                case Keys.Control | Keys.A:
                    return true;
            }

            return base.IsInputKey(keyData);
        }
        
        private void SelectAll()
        {
            foreach (ListViewItem item in _listView.Items)
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// Returning true marks the key as processed, so it is not handled any further.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Delete:
                    OnDeletingItems();
                    return true;
                case Keys.Return:
                    OnEditingSelectedItem();
                    return true;
                case Keys.Control | Keys.A:
                    SelectAll();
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
        /// Menu clicks run their action through ErrorReporter.Do; the keyboard and double-click
        /// paths call the same raisers directly.
        /// </summary>
        private void ContextMenuOnEditClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(OnEditingSelectedItem);
        }

        private void OnEditingSelectedItem()
        {
            EditingSelectedItem?.Invoke();
        }

        private void ContextMenuOnDeleteClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(OnDeletingItems);
        }

        private void ContextMenuOnShareClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(OnSharingItems);
        }

        private void ContextMenuOnUnshareClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(OnUnsharingItems);
        }

        private void ContextMenuOnSelectAllClicked(object sender, EventArgs e)
        {
            ErrorReporter.Do(SelectAll);
        }

        /// <summary>
        /// Edit needs exactly one selected row and Delete needs any selection. Share needs at least
        /// one unshared row and Unshare at least one shared row, so a mixed selection enables both.
        /// Select All turns off once every row is selected, which includes an empty list (0 of 0).
        /// </summary>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            var containsSelection = _listView.SelectedIndices.Any();
            var viewModels = SelectedViewModels.ToList();

            var allSelectedItemsAreShared = viewModels.All(m => m.IsShared);
            var allSelectedItemsAreUnshared = viewModels.All(m => !m.IsShared);


            editToolStripMenuItem.Enabled = _listView.SelectedIndices.Count == 1;
            deleteToolStripMenuItem.Enabled = containsSelection;
            shareToolStripMenuItem.Enabled = containsSelection && !allSelectedItemsAreShared;
            unshareToolStripMenuItem.Enabled = containsSelection && !allSelectedItemsAreUnshared;
            selectallToolStripMenuItem.Enabled = _listView.SelectedIndices.Count != _listView.Items.Count;
        }

        /// <summary>
        /// The shortcut fills the first column and the description is added as the second sub-item.
        /// </summary>
        private class SnippetListViewItem : ListViewItem
        {
            public SnippetViewModel Snippet { get; }

            public SnippetListViewItem(SnippetViewModel snippet)
            {
                Snippet = snippet ?? throw new ArgumentNullException(nameof(snippet));
                Text = snippet.Shortcut;
                SubItems.Add(snippet.Description);
            }

            public override string ToString()
            {
                return Snippet.Shortcut + "\t" + Snippet.Description;
            }
        }
    }
}
