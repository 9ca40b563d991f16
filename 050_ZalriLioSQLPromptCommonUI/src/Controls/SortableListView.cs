/*
 * A details-view ListView that sorts by the clicked column and can stretch its last column to fill
 * the rest of the width. Items is replaced by a wrapper that raises Changed on each insert, add,
 * remove, indexer set or non-empty clear, and the control turns that event into
 * SelectedIndexChanged. A header click goes to SortColumn, which updates the sort indicator and
 * installs a string comparer. The indicator uses native header format flags on OS version 5.1 or
 * later and drawn arrow images otherwise. ListViewItemSorter converts between generic and
 * non-generic comparers with two adaptors. Resize, visibility and column-width events call
 * ResizeLastColumn, and AddingColumns can put it off until the object it returns is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
    public class SortableListView : ListView
    {
        /// <summary>
        /// -1 means no column has been sorted yet, so ShowSortGlyph has no old header to clear.
        /// </summary>
        private int _sortedColumn = -1;
        private bool _ascending = true;
        private readonly ImageList _arrowList = new ImageList();
        /// <summary>
        /// Kept so that Dispose can release both bitmaps.
        /// </summary>
        private Bitmap[] _arrowBitmaps;

        /// <summary>
        /// Header item flags. Only the format field is read and written (mask _hdiFormat), and in
        /// it the two sort flags are cleared before one of them is set again.
        /// </summary>
        private const int _hdiFormat = 0x4;
        private const int _hdfLeft = 0;
        private const int _hdfString = 0x4000;
        private const int _hdfSortup = 0x400;
        private const int _hdfSortdown = 0x200;

        private const int _lvmFirst = 0x1000;
        /// <summary>
        /// Message that returns the handle of the list view's header control.
        /// </summary>
        private const int _lvmGetheader = _lvmFirst + 31;

        private const int _hdmFirst = 0x1200;
        private const int _hdmGetitem = _hdmFirst + 11;
        private const int _hdmSetitem = _hdmFirst + 12;

        /// <summary>
        /// The pointer overload gets the header handle; the ref Hditem overload lets the header
        /// fill in the struct or read it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr handle, int msg, IntPtr wParam, ref Hditem lParam);

        /// <summary>
        /// Passed by reference to native code, so the field order must match the native header item
        /// layout; sequential layout keeps the order as declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Hditem
        {
            public uint mask;
            public int cxy;
            public IntPtr pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
        }

        /// <summary>
        /// Checked once for the process. An OS version of 5.1 or later selects native header sort
        /// flags instead of image indices.
        /// </summary>
        private static readonly bool _useInBuiltSortingArrows = Environment.OSVersion.Version >= new Version(5, 1);

        public SortableListView()
        {
            // The wrapper must be built around base.Items before the Changed hook can be attached.
            Items = new ListViewItemCollection(base.Items);
            ((ListViewItemCollection) Items).Changed += _item_Changed;
            // CreateArrows also sets SmallImageList, which the arrow-image fallback in
            // ShowSortGlyph needs.
            CreateArrows();
            View = View.Details;
        }

        private void _item_Changed(object sender, EventArgs e)
        {
            // Any change made through the Items wrapper raises SelectedIndexChanged, even when the
            // selection itself did not change.
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Hides ListView.Items; code that holds this control as a plain ListView reaches the base
        /// collection, which raises no Changed.
        /// </summary>
        public new ListViewItemCollection Items { get; }

        #region Item comparer

        public class StringListViewItemSorter : IComparer<ListViewItem>
        {
            private readonly int _columnNumber;
            private readonly bool _ascending;

            public StringListViewItemSorter(int columnNumber, bool ascending)
            {
                _columnNumber = columnNumber;
                _ascending = ascending;
            }

            public int Compare(ListViewItem lvia, ListViewItem lvib)
            {
                // string.Compare on the column's text uses the current culture. For example,
                // "apple" against "banana" is negative, and negating it puts "banana" first when
                // descending. Each item needs a subitem at _columnNumber.
                int ret = string.Compare(lvia.SubItems[_columnNumber].Text, lvib.SubItems[_columnNumber].Text);
                if (!_ascending)
                {
                    ret = -ret;
                }
                return ret;
            }
        }

        /// <summary>
        /// Lets a generic comparer be stored in the base, non-generic ListViewItemSorter. Objects
        /// that are not T sort before T, and two such objects compare as equal.
        /// </summary>
        private class ComparerAdaptor<T> : IComparer
        {
            private readonly IComparer<T> _comparer;

            public IComparer<T> Comparer => _comparer;

            public ComparerAdaptor(IComparer<T> comparer)
            {
                if (comparer == null)
                {
                    throw new ArgumentNullException(nameof(comparer));
                }
                _comparer = comparer;
            }

            public int Compare(object x, object y)
            {
                var xT = x is T;
                var yT = y is T;

                if (!xT && !yT)
                {
                    return 0;
                }

                if (!xT)
                {
                    return -1;
                }

                if (!yT)
                {
                    return 1;
                }

                return _comparer.Compare((T) x, (T) y);
            }
        }

        /// <summary>
        /// Presents a non-generic comparer as generic, so the getter can return a sorter that was
        /// set straight on the base property.
        /// </summary>
        private class ComparerReverseAdaptor<T> : IComparer<T>
        {
            private readonly IComparer _comparer;

            public IComparer Comparer => _comparer;

            public ComparerReverseAdaptor(IComparer comparer)
            {
                if (comparer == null)
                {
                    throw new ArgumentNullException(nameof(comparer));
                }
                _comparer = comparer;
            }

            public int Compare(T x, T y)
            {
                return _comparer.Compare(x, y);
            }
        }

        #endregion

        #region ListViewItemCollection

        /// <summary>
        /// A thin wrapper over the base item collection. Members that change it raise Changed after
        /// the change; reads raise nothing.
        /// </summary>
        public class ListViewItemCollection : IList<ListViewItem>
        {
            private readonly ListView.ListViewItemCollection _items;

            internal ListViewItemCollection(ListView.ListViewItemCollection listViewItems)
            {
                if (listViewItems == null)
                {
                    throw new ArgumentNullException(nameof(listViewItems));
                }
                _items = listViewItems;
            }

            public event EventHandler Changed;

            private void OnChanged()
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }

            #region IList<ListViewItem> Members

            public int IndexOf(ListViewItem item)
            {
                return _items.IndexOf(item);
            }

            public void Insert(int index, ListViewItem item)
            {
                _items.Insert(index, item);
                OnChanged();
            }

            public void RemoveAt(int index)
            {
                _items.RemoveAt(index);
                OnChanged();
            }

            public ListViewItem this[int index]
            {
                get => _items[index];
                set
                {
                    _items[index] = value;
                    OnChanged();
                }
            }

            #endregion

            #region ICollection<ListViewItem> Members

            public void Add(ListViewItem item)
            {
                _items.Add(item);
                OnChanged();
            }

            public void Clear()
            {
                // Nothing is raised for an empty list, so clearing an empty view does not fire
                // SelectedIndexChanged.
                if (_items.Count > 0)
                {
                    _items.Clear();
                    OnChanged();
                }
            }

            public bool Contains(ListViewItem item)
            {
                return _items.Contains(item);
            }

            public void CopyTo(ListViewItem[] array, int arrayIndex)
            {
                _items.CopyTo(array, arrayIndex);
            }

            public int Count => _items.Count;

            public bool IsReadOnly => _items.IsReadOnly;

            public bool Remove(ListViewItem item)
            {
                // The index is found first, so Changed is raised and true returned only when an
                // item was actually removed.
                int index = _items.IndexOf(item);
                if (index >= 0)
                {
                    _items.RemoveAt(index);
                    OnChanged();
                    return true;
                }
                return false;
            }

            #endregion

            #region IEnumerable<ListViewItem> Members

            public IEnumerator<ListViewItem> GetEnumerator()
            {
                foreach (ListViewItem item in _items)
                {
                    yield return item;
                }
            }

            #endregion

            #region IEnumerable Members

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }

        #endregion

        #region Resize last column when parent is resized

        /// <summary>
        /// Presents the base selected-index collection as IList&lt;int&gt;. SelectedIndices builds
        /// a new wrapper over the live collection on each read.
        /// </summary>
        private class SelectedIndexCollection : IList<int>
        {
            private readonly ListView.SelectedIndexCollection _list;

            public SelectedIndexCollection(ListView.SelectedIndexCollection list)
            {
                if (list == null)
                {
                    throw new ArgumentNullException(nameof(list));
                }
                _list = list;
            }

            public void Add(int item)
            {
                _list.Add(item);
            }

            public void Clear()
            {
                _list.Clear();
            }

            public bool Contains(int item)
            {
                return _list.Contains(item);
            }

            public void CopyTo(int[] array, int arrayIndex)
            {
                _list.CopyTo((Array) array, arrayIndex);
            }

            public int Count => _list.Count;

            public bool IsReadOnly => _list.IsReadOnly;

            public bool Remove(int item)
            {
                // Presence is checked before removal, so the result tells whether the index was
                // selected.
                bool present = _list.Contains(item);
                _list.Remove(item);
                return present;
            }

            public IEnumerator<int> GetEnumerator()
            {
                // Indices are yielded from highest to lowest.
                int[] indices = new int[_list.Count];
                _list.CopyTo(indices, 0);
                // second - first sorts in descending order; for selected 2, 5, 3 it yields 5, 3,
                // 2. Because the indices are copied first and the highest comes first, a caller
                // can remove items by index inside the loop without shifting the ones still to
                // come.
                Array.Sort(indices, delegate(int first, int second) { return second - first; });
                foreach (int index in indices)
                {
                    yield return index;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public int IndexOf(int item)
            {
                return _list.IndexOf(item);
            }

            public void Insert(int index, int item)
            {
                // The index argument is ignored and the item is simply added to the selection.
                _list.Add(item);
            }

            public void RemoveAt(int index)
            {
                // Looks up the selected index at this position, then removes that value from the
                // selection.
                _list.Remove(this[index]);
            }

            public int this[int index]
            {
                get => _list[index];
                // Setting by position throws NotSupportedException.
                set => throw new NotSupportedException();
            }
        }

        public bool ExpandLastColumn
        {
            get => _expandLastColumn;
            // Any assignment, even false, runs ResizeLastColumn once straight away.
            set
            {
                _expandLastColumn = value;
                ResizeLastColumn();
            }
        }

        private bool _expandLastColumn;
        /// <summary>
        /// True only while ResizeLastColumn writes the last column's width, so the width events
        /// that this write raises neither cancel it nor start another resize.
        /// </summary>
        private bool _settingFinalColumnWidth;
        /// <summary>
        /// OnResize recalculates only when the size really differs from the one last handled.
        /// </summary>
        private Size _lastSize;
        /// <summary>
        /// Nesting count from AddingColumns; while it is above zero, resize requests only set
        /// _resizeRequested.
        /// </summary>
        private int _layoutSupended;
        private bool _resizeRequested;

        private bool IsVisible
        {
            get
            {
                // Walks up the parents to the first Form. The result is false if any control on
                // the way is hidden or if no Form is reached.
                for (Control parent = this; parent != null; parent = parent.Parent)
                {
                    if (!parent.Visible)
                    {
                        return false;
                    }
                    if (parent is Form)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (ExpandLastColumn)
            {
                ResizeLastColumn();
            }
        }

        protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            base.OnColumnWidthChanging(e);
            // Cancels the user's changes to the last column's width while it is expanding;
            // ResizeLastColumn's own change gets through because the guard is set.
            if (ExpandLastColumn && e.ColumnIndex == (Columns.Count - 1) && !_settingFinalColumnWidth)
            {
                e.Cancel = true;
            }
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);

            // When another column's width changes, the last column takes up or gives back the
            // difference.
            if (ExpandLastColumn && !_settingFinalColumnWidth)
            {
                ResizeLastColumn();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            if (ExpandLastColumn && IsVisible && (Size != _lastSize))
            {
                _lastSize = Size;
                // This runs before base.OnResize, so Resize subscribers see the column already
                // adjusted.
                ResizeLastColumn();
            }

            base.OnResize(e);
        }

        public IDisposable AddingColumns()
        {
            // Example: two nested calls raise the count to 2, and resizes asked for inside only
            // set the flag; one ResizeLastColumn runs when the outer object is disposed and the
            // count is back at 0.
            _layoutSupended++;
            return DisposeUtils.ActionDisposable(
                () =>
                {
                    _layoutSupended--;
                    if (_layoutSupended == 0 && _resizeRequested)
                    {
                        _resizeRequested = false;
                        ResizeLastColumn();
                    }
                });
        }

        public void ResizeLastColumn()
        {
            // Returns early when called from within its own width change.
            if (_settingFinalColumnWidth)
            {
                return;
            }
            if (_layoutSupended > 0)
            {
                _resizeRequested = true;
                return;
            }
            if (Columns.Count > 0)
            {
                ColumnHeader lastColumn = Columns[Columns.Count - 1];

                int combinedColumnWidth = 0;
                for (int i = 0; i < Columns.Count - 1; ++i)
                {
                    ColumnHeader column = Columns[i];
                    combinedColumnWidth += column.Width;
                }

                // Example: Width 500, 3D border width 2 and scroll bar width 17 give 479
                // available. If the other columns total 350, the last column becomes 129. If they
                // total 450, the result of 29 is raised to the DPI-scaled minimum of 70. Room for
                // the vertical scroll bar is kept whether or not the scroll bar is shown.
                int availableWidth = (Width - (SystemInformation.Border3DSize.Width * 2)
                                      - SystemInformation.VerticalScrollBarWidth);
                var newColumnWidth = Math.Max(DrawingUtils.ScaleForDpi(70), availableWidth - combinedColumnWidth);
                if (lastColumn.Width != newColumnWidth)
                {
                    _settingFinalColumnWidth = true;
                    // try/finally keeps the guard from staying set if the width assignment throws.
                    try
                    {
                        lastColumn.Width = newColumnWidth;
                    }
                    finally
                    {
                        _settingFinalColumnWidth = false;
                    }
                }
            }
        }

        #endregion

        #region Sorting

        private void CreateArrows()
        {
            // Draws an anti-aliased 9 by 9 up triangle in the window text color. The path types
            // {0, 1, 1} are a start point and two line points, and FillPath closes the shape.
            var bitmapUp = new Bitmap(9, 9);

            using (var graphics = Graphics.FromImage(bitmapUp))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                using (
                    var arrowPath = new System.Drawing.Drawing2D.GraphicsPath(
                        new[] {new Point(1, 6), new Point(9, 6), new Point(5, 0)}, new byte[] {0, 1, 1}))
                {
                    graphics.FillPath(SystemBrushes.WindowText, arrowPath);
                    // Remove jagged pixel at start point.
                    bitmapUp.SetPixel(1, 6, Color.Transparent);
                }
            }

            var bitmapDown = new Bitmap(9, 9);

            for (int x = 0; x < bitmapUp.Width; ++x)
            {
                for (int y = 0; y < bitmapUp.Height; ++y)
                {
                    // The down arrow is the up arrow flipped top to bottom, pixel by pixel, so the
                    // image list holds index 0 up and index 1 down.
                    bitmapDown.SetPixel(x, bitmapUp.Height - 1 - y, bitmapUp.GetPixel(x, y));
                }
            }

            _arrowList.ColorDepth = ColorDepth.Depth32Bit;
            _arrowList.ImageSize = new Size(9, 9);
            _arrowList.Images.Clear();
            _arrowList.Images.Add(bitmapUp);
            _arrowList.Images.Add(bitmapDown);
            _arrowBitmaps = new[] {bitmapUp, bitmapDown};
            SmallImageList = _arrowList;
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, then the image list and bitmaps; the array is set to
            // null so a second Dispose skips the bitmaps.
            base.Dispose(disposing);
            if (disposing)
            {
                _arrowList.Dispose();
                if (_arrowBitmaps != null)
                {
                    foreach (var bitmap in _arrowBitmaps)
                    {
                        bitmap.Dispose();
                    }
                    _arrowBitmaps = null;
                }
            }
        }

        /// <summary>
        /// Sorts a column, ascending or descending.
        /// </summary>
        /// <param name="column">
        /// The column to sort.
        /// </param>
        /// <param name="ascending">
        /// True to sort ascending, false to sort descending.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException"> <c>column</c> is less than 0, or <c>column</c> is bigger or
        /// equal to <c>this.Columns.Count</c>.</exception>
        public void SortColumn(int column, bool ascending)
        {
            if ((column < 0) || (column >= Columns.Count))
            {
                throw new ArgumentOutOfRangeException(nameof(column), column,
                                                      string.Format(CultureInfo.InvariantCulture,
                                                                    "column must lie between 0 and {0}",
                                                                    Columns.Count - 1));
            }
            // _ascending must be set before ShowSortGlyph, which reads it. The old column is
            // passed before _sortedColumn is overwritten, so its indicator can be cleared.
            _ascending = ascending;

            ShowSortGlyph(_sortedColumn, column);
            _sortedColumn = column;
            // Assigning the sorter goes through the property below, which wraps it in
            // ComparerAdaptor; ListView re-sorts its items when the sorter is set.
            ListViewItemSorter = new StringListViewItemSorter(_sortedColumn, _ascending);
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            // Clicking the sorted column again reverses the direction; a different column starts
            // ascending. The base handler runs afterwards, so ColumnClick subscribers see the new
            // sort state.
            if (_sortedColumn == e.Column)
            {
                SortColumn(e.Column, !_ascending);
            }
            else
            {
                SortColumn(e.Column, true);
            }

            base.OnColumnClick(e);
        }

        /// <summary>
        /// Gets and sets the current item sorter.
        /// </summary>
        public new IComparer<ListViewItem> ListViewItemSorter
        {
            get
            {
                var comparer = (base.ListViewItemSorter);
                if (comparer == null)
                {
                    return null;
                }

                // Returns the caller's original comparer when it was stored through this property;
                // any other comparer set on the base is wrapped instead.
                var comparerAdaptor = comparer as ComparerAdaptor<ListViewItem>;
                if (comparerAdaptor != null)
                {
                    return comparerAdaptor.Comparer;
                }

                return new ComparerReverseAdaptor<ListViewItem>(comparer);
            }
            set
            {
                if (value == null)
                {
                    base.ListViewItemSorter = null;
                }
                else
                {
                    // Unwrapping the reverse adaptor means that passing the getter's result back
                    // to the setter does not pile up wrappers.
                    var reverseAdaptor = value as ComparerReverseAdaptor<ListViewItem>;
                    if (reverseAdaptor != null)
                    {
                        base.ListViewItemSorter = reverseAdaptor.Comparer;
                    }
                    else
                    {
                        base.ListViewItemSorter = new ComparerAdaptor<ListViewItem>(value);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the sorting direction for each column.
        /// </summary>
        private void ShowSortGlyph(int lastSortedColumn, int columnToSort)
        {
            if (_useInBuiltSortingArrows)
            {
                // Reading fmt before changing it keeps the header's other format bits, such as
                // string and alignment. Example: 0x4000|0x400 is cleared to 0x4000, and then one
                // sort flag is added.
                IntPtr header = SendMessage(Handle, _lvmGetheader, IntPtr.Zero, IntPtr.Zero);
                IntPtr currentSortedHeader = new IntPtr(columnToSort);
                IntPtr lastSortedHeader = new IntPtr(lastSortedColumn);

                if ((lastSortedColumn >= 0) && (lastSortedColumn != columnToSort))
                {
                    Hditem hditem = new Hditem {mask = _hdiFormat};
                    SendMessage(header, _hdmGetitem, lastSortedHeader, ref hditem);
                    hditem.fmt &= ~(_hdfSortup | _hdfSortdown);

                    SendMessage(header, _hdmSetitem, lastSortedHeader, ref hditem);
                }
                {
                    Hditem hditem = new Hditem {mask = _hdiFormat};
                    SendMessage(header, _hdmGetitem, currentSortedHeader, ref hditem);
                    hditem.fmt &= ~(_hdfSortup | _hdfSortdown);
                    // Ascending sets the sort-down flag and descending the sort-up flag.
                    hditem.fmt |= _ascending ? _hdfSortdown : _hdfSortup;

                    SendMessage(header, _hdmSetitem, currentSortedHeader, ref hditem);
                }
            }
            else
            {
                if ((lastSortedColumn >= 0) && (lastSortedColumn != columnToSort))
                {
                    Columns[lastSortedColumn].ImageIndex = -1;
                }
                // Same mapping as the native branch: ascending shows the down arrow (index 1) and
                // descending the up arrow (index 0).
                Columns[columnToSort].ImageIndex = _ascending ? 1 : 0;
            }
        }

        #endregion

        public IList<int> SelectedIndices => new SelectedIndexCollection(base.SelectedIndices);

        public static void SetItemText(ListViewItem item, params string[] text)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            if (text.Length < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(text) + ".Length", text.Length,
                                                      "List must have at least 1 string");
            }

            // Example: ("Name", "Type") sets the item's text to "Name" and adds "Type" as a
            // further subitem, replacing any earlier subitems.
            item.SubItems.Clear();
            item.Text = text[0];
            for (int i = 1; i < text.Length; ++i)
            {
                item.SubItems.Add(text[i]);
            }
        }
    }
}
