/*
 * Extends ListView with three behaviours: the last column can stretch to fill the remaining width,
 * clicking a header sorts rows by that column's text with an arrow glyph, and typed wrappers
 * replace the item collection, the sorter and the selected-index list. Width is recalculated from
 * visibility, resize and column-width events, guarded by a reentrancy flag and a suspension
 * counter. SortColumn records the direction, updates the header glyph using the previously sorted
 * column, then installs a StringListViewItemSorter through the typed ListViewItemSorter property.
 * Changes made through Items raise the selection-changed event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JetBrains.Annotations;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Controls
{
	[SuppressMessage("Microsoft.Portability", "CA1903:UseOnlyApiFromTargetedFramework", MessageId = "System.Windows.Forms.ListView+StringListViewItemSorter", Justification = "Because the application manifest specifies Vista compatibility, this is supported.")]
	public class SortableListView : ListView
	{

		#region "ExpandLastColumn code"

		private bool _expandLastColumn;
		/// <summary>
		/// Set only while ResizeLastColumn assigns the last column's width, so the width events
		/// that assignment raises neither cancel the change nor start another resize.
		/// </summary>
		private bool _settingFinalColumnWidth;
		/// <summary>
		/// Last size at which OnResize recalculated while visible; a resize to the same size skips
		/// the recalculation.
		/// </summary>
		private Size _lastSize;

		/// <summary>
		/// Nesting depth of open AddingColumns scopes; while it is above zero, resizes are only
		/// recorded in _resizeRequested.
		/// </summary>
		private int _layoutSupended;
		private bool _resizeRequested;

		public bool ExpandLastColumn
		{
			get { return _expandLastColumn; }
			set
			{
				_expandLastColumn = value;
				ResizeLastColumn();
			}
		}

		/// <summary>
		/// True only when this control and every ancestor up to the first Form are visible; a
		/// parent chain that ends without reaching a Form yields false.
		/// </summary>
		private bool IsVisible
		{
			get
			{
				for (Control ctl = this; ctl != null; ctl = ctl.Parent)
				{
					if (!ctl.Visible)
					{
						return false;
					}
					if (ctl is Form)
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

			// The last column's width can only be changed by this class.
			if (ExpandLastColumn && (e.ColumnIndex == Columns.Count - 1))
			{
				// The event is suppressed in the case where both:
				// 1. ExpandLastColumn is set
				// 2. A user attempts to set this column's width
				if (!_settingFinalColumnWidth)
				{
					e.Cancel = true;
					return;
				}
			}
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);

			// When ExpandLastColumn is set, any other columns that are resized *must* trigger the size
			// of the final column to be recalculated.
			if (ExpandLastColumn)
			{
				if (!_settingFinalColumnWidth)
				{
					ResizeLastColumn();
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Some controls resize an invisible form (which will not have up-to-date dimensions)
			// then set it visible. For safety, we can't rely solely on OnVisibleChanged
			if (ExpandLastColumn && IsVisible && Size != _lastSize)
			{
				// _lastSize is updated only while visible, so a size change made while hidden is
				// still picked up by the first visible resize.
				_lastSize = Size;
				ResizeLastColumn();
			}

			base.OnResize(e);
		}

		/// <summary>
		/// Suspends resizing until the returned <see cref="IDisposable"/> is disposed.
		/// </summary>
		public IDisposable AddingColumns()
		{
			// Each call deepens the nesting. The returned disposable undoes it, and when the
			// outermost scope closes it performs one deferred resize if any were requested in the
			// meantime.
			_layoutSupended++;
			return DisposeUtils.ActionDisposable(() =>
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
			// Returns early when reached from the width events raised by this method's own
			// assignment below.
			if (_settingFinalColumnWidth)
			{
				return;
			}

			// Deferred until the last AddingColumns scope is disposed.
			if (_layoutSupended > 0)
			{
				_resizeRequested = true;
				return;
			}

			if (Columns.Count > 0)
			{
				ColumnHeader lastCol = Columns[Columns.Count - 1];
				int widthUsed = 0;

				for (int i = 0; i < Columns.Count - 1; i++)
				{
					ColumnHeader col = Columns[i];
					widthUsed += col.Width;
				}

				// Always remove space for the scrollbar, even if one is not present. This prevents 'wobbling' when a scrollbar appears/disappears.
				int availableWidth = Width - (SystemInformation.Border3DSize.Width * 2) - SystemInformation.VerticalScrollBarWidth;

				// Very small sizes may be requested - Winforms does not handle this well
				const int minWidth = 70;

				// Example: a Width of 500, a 3D border width of 2 and a scrollbar width of 17
				// leave 479; if the other columns are 150 and 200, the last column gets 129, but
				// if they total 450, the result of 29 is raised to the DPI-scaled 70 minimum.
				int newWidth = Math.Max(minWidth.ScaleForDpi(), availableWidth - widthUsed);
				if (lastCol.Width != newWidth)
				{
					// The flag is cleared in finally, so it is reset even if the assignment
					// throws; otherwise every later call would return early at the first check.
					_settingFinalColumnWidth = true;
					try
					{
						lastCol.Width = newWidth;
					}
					finally
					{
						_settingFinalColumnWidth = false;
					}
				}
			}
		}
		#endregion

		#region "SortingCode"

		[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2108:MembersMustDocumentThreadSafety", Justification = "Added by S# conversion tool.Preserve behaviour.")]
		public class StringListViewItemSorter : IComparer<ListViewItem>
		{
			private int _columnNumber;
			private bool _ascending;

			/// <summary>
			/// This is the Constructor.
			/// </summary>
			/// <param name="columnNumber">The column to sort.</param>
			/// <param name="ascending">true if ascending.</param>
			public StringListViewItemSorter(int columnNumber, bool ascending)
			{
				_columnNumber = columnNumber;
				_ascending = ascending;
			}

			/// <summary>
			/// Compares the chosen subitem's text with culture-sensitive String.Compare, where
			/// index 0 is the item's own text, and negates the result for descending order.
			/// </summary>
			public int Compare(ListViewItem lvia, ListViewItem lvib)
			{
				int result = String.Compare(lvia.SubItems[_columnNumber].Text, lvib.SubItems[_columnNumber].Text);
				if (!_ascending)
				{
					result = -result;
				}
				return result;
			}
		}

		/// <summary>
		/// Hides the untyped base property. The getter unwraps a ComparerAdaptor to return the
		/// typed comparer originally set, and wraps any other comparer in a ComparerReverseAdaptor.
		/// The setter does the inverse, so assigning back a value read from the getter restores the
		/// original comparer instead of adding another layer.
		/// </summary>
		public IComparer<ListViewItem> ListViewItemSorter
		{
			get
			{
				IComparer comparer = base.ListViewItemSorter;
				if (comparer == null)
				{
					return null;
				}

				var typedComparer = comparer as ComparerAdaptor<ListViewItem>;
				if (typedComparer != null)
				{
					return typedComparer.Comparer;
				}

				return new ComparerReverseAdaptor<ListViewItem>(comparer);
			}

			set
			{
				if (value == null)
				{
					base.ListViewItemSorter = null;
					return;
				}

				var untypedComparer = value as ComparerReverseAdaptor<ListViewItem>;
				if (untypedComparer != null)
				{
					base.ListViewItemSorter = untypedComparer.Comparer;
					return;
				}

				base.ListViewItemSorter = new ComparerAdaptor<ListViewItem>(value);
			}
		}

		/// <summary>
		/// Provides a stable-typed IComparer and IComparer<T> implementation for a IComparer<T> input
		/// </summary>
		[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:SpecifyAThreadSafetyPolicyForAllPrivateNestedTypes", Justification = "Added by S# conversion tool. Preserve behaviour.")]
		private class ComparerAdaptor<T> : IComparer
		{
			private readonly IComparer<T> _comparer;

			public IComparer<T> Comparer
			{
				get
				{
					return _comparer;
				}
			}

			public ComparerAdaptor(IComparer<T> comparer)
			{
				if (comparer == null)
				{
					throw new ArgumentNullException("comparer");
				}

				_comparer = comparer;
			}

			/// <summary>
			/// Objects that are not T sort before those that are, and two non-T objects compare
			/// equal; for example, null against a ListViewItem gives -1.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				bool xIsValid = x is T;
				bool yIsValid = y is T;

				if (xIsValid == false && yIsValid == false)
				{
					return 0;
				}

				if (xIsValid == false)
				{
					return -1;
				}

				if (yIsValid == false)
				{
					return 1;
				}

				// Both objects are of type T
				return _comparer.Compare((T)x, (T)y);
			}
		}

		/// <summary>
		/// Provides a stable-typed IComparer and IComparer<T> implementation for a IComparer input
		/// </summary>
		[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2118:SpecifyAThreadSafetyPolicyForAllPrivateNestedTypes", Justification = "Added by S# conversion tool. Preserve behaviour.")]
		private class ComparerReverseAdaptor<T> : IComparer<T>
		{
			private readonly IComparer _comparer;

			public IComparer Comparer
			{
				get
				{
					return _comparer;
				}
			}

			public ComparerReverseAdaptor(IComparer comparer)
			{
				if (comparer == null)
				{
					throw new ArgumentNullException("comparer");
				}

				_comparer = comparer;
			}

			int IComparer<T>.Compare(T x, T y)
			{
				return _comparer.Compare(x, y);
			}
		}
		#endregion

		#region "Glyphs and SortColumn code"
		/// <summary>
		/// A value of -1 means no column is sorted yet, which ShowSortGlyph treats as having no old
		/// glyph to clear.
		/// </summary>
		private int _sortedColumn = -1;
		private bool _ascending = true;

		/// <summary>
		/// Win32 header-control and list-view message and format values used with SendMessage in
		/// ShowSortGlyph.
		/// </summary>
		const int HDI_FORMAT = 4;
		const int HDF_LEFT = 0;
		const int HDF_STRING = 0x4000;
		const int HDF_SORTUP = 0x0400;
		const int HDF_SORTDOWN = 0x0200;

		const int LVM_FIRST = 0x1000;
		const int LVM_GETHEADER = LVM_FIRST + 31;
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

		const int HDM_FIRST = 0x1200;
		const int HDM_GETITEM = HDM_FIRST + 11;
		const int HDM_SETITEM = HDM_FIRST + 12;

		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr Handle, Int32 msg, IntPtr wParam, ref HDITEM lParam);

		/// <summary>
		/// Matches the native header item structure that HDM_GETITEM and HDM_SETITEM read and
		/// write, so field order and types must stay as they are.
		/// </summary>
		struct HDITEM
		{
			public UInt32 mask;
			public Int32 cxy;
			public IntPtr pszText;
			public IntPtr hbm;
			public Int32 cchTextMax;
			public Int32 fmt;
			public IntPtr lParam;
			public Int32 iImage;
			public Int32 iOrder;
			//Windows 2000 (Comctl32.dll version 5.80) and later
			public UInt32 type;
			public IntPtr pvFilter;
		}

		private readonly ImageList _arrowList = new ImageList();
		private Bitmap[] _arrowBitmaps;

		/// <summary>
		/// Chosen once per process from the OS version. At 5.1 or later the native header sort
		/// flags are used; otherwise image-list arrows are set on the columns.
		/// </summary>
		private static readonly bool s_UseInBuiltSortingArrows = Environment.OSVersion.Version >= new Version(5, 1);

		public void SortColumn(int column, bool ascending)
		{
			if (column < 0 || column >= Columns.Count)
			{
				throw new ArgumentOutOfRangeException("column", column, string.Format(CultureInfo.InvariantCulture, "column must lie between 0 and {0}", Columns.Count - 1));
			}

			// _ascending is set before ShowSortGlyph, which reads it, and the old _sortedColumn is
			// passed before being overwritten so its glyph can be cleared.
			_ascending = ascending;
			ShowSortGlyph(_sortedColumn, column);
			_sortedColumn = column;
			// Goes through the typed property, which wraps the sorter in a ComparerAdaptor for the
			// base control.
			ListViewItemSorter = new StringListViewItemSorter(_sortedColumn, _ascending);
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			// Clicking the sorted column flips its direction; clicking any other column starts it
			// ascending.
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

		private void ShowSortGlyph(int lastSortedColumn, int columnToSort)
		{
			if (s_UseInBuiltSortingArrows) // Supports Vista themed SysHeader32 control
			{
				IntPtr hHeader = SendMessage(Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
				IntPtr wColumnToSort = new IntPtr(columnToSort);
				IntPtr wColumnLastSorted = new IntPtr(lastSortedColumn);

				if (lastSortedColumn >= 0 && lastSortedColumn != columnToSort)// Remove sort arrows from other columns
				{
					// Only the format field is requested and written back, and the
					// read-modify-write keeps existing format bits such as alignment, clearing
					// just the two sort flags.
					HDITEM hdItemLastSorted = new HDITEM { mask = HDI_FORMAT };
					SendMessage(hHeader, HDM_GETITEM, wColumnLastSorted, ref hdItemLastSorted);
					hdItemLastSorted.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
					SendMessage(hHeader, HDM_SETITEM, wColumnLastSorted, ref hdItemLastSorted);
				}

				HDITEM hdItemColumnToSort = new HDITEM { mask = HDI_FORMAT };
				SendMessage(hHeader, HDM_GETITEM, wColumnToSort, ref hdItemColumnToSort);
				hdItemColumnToSort.fmt &= ~(HDF_SORTUP | HDF_SORTDOWN);
				// In both branches ascending order shows the downward arrow and descending shows
				// the upward one, matching the image order built in CreateArrows.
				hdItemColumnToSort.fmt |= (_ascending ? HDF_SORTDOWN : HDF_SORTUP);
				SendMessage(hHeader, HDM_SETITEM, wColumnToSort, ref hdItemColumnToSort);

				lastSortedColumn = columnToSort;
			}
			else
			{
				if (lastSortedColumn >= 0 && lastSortedColumn != columnToSort) // Remove sort arrows from other columns
				{
					Columns[lastSortedColumn].ImageIndex = -1;
				}

				if (_ascending)
				{
					Columns[columnToSort].ImageIndex = 1;
				}
				else
				{
					Columns[columnToSort].ImageIndex = 0;
				}
			}
		}

		private void CreateArrows()
		{
			// Draws a 9x9 antialiased triangle with its tip at the top, which becomes the upward
			// arrow at image index 0.
			Bitmap arrow = new Bitmap(9, 9);
			using (Graphics paintTo = Graphics.FromImage(arrow))
			{
				paintTo.SmoothingMode = SmoothingMode.AntiAlias;
				using (GraphicsPath path = new GraphicsPath(new[] { new Point(1, 6), new Point(9, 6), new Point(5, 0) }, new byte[] { 0, 1, 1 }))
				{
					paintTo.FillPath(SystemBrushes.WindowText, path);
					arrow.SetPixel(1, 6, Color.Transparent);
				}
			}

			Bitmap arrowFlipped = new Bitmap(9, 9);
			// The flipped copy moves each row y to row 8 - y, giving the downward arrow at image
			// index 1.
			for (int x = 0; x < arrow.Width; x++)
			{
				for (int y = 0; y < arrow.Height; y++)
				{
					arrowFlipped.SetPixel(x, arrow.Height - 1 - y, arrow.GetPixel(x, y));
				}
			}

			_arrowList.ColorDepth = ColorDepth.Depth32Bit;
			_arrowList.ImageSize = new Size(9, 9);
			_arrowList.Images.Clear();
			_arrowList.Images.Add(arrow);
			_arrowList.Images.Add(arrowFlipped);
			// Kept so Dispose can release the bitmaps along with the image list.
			_arrowBitmaps = new[] { arrow, arrowFlipped };
			// The columns' ImageIndex values in ShowSortGlyph refer to this list.
			SmallImageList = _arrowList;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_arrowList.Dispose();
				if (_arrowBitmaps != null)
				{
					foreach (Bitmap bitmap in _arrowBitmaps)
					{
						bitmap.Dispose();
					}
					_arrowBitmaps = null;
				}
			}
		}

		/// <summary>
		/// Hides the base property and returns a new wrapper over the base collection on each call.
		/// </summary>
		public IList<int> SelectedIndices
		{
			get
			{
				return new SelectedIndexCollection(base.SelectedIndices);
			}
		}

		/// <summary>
		/// Provides an IList{int} wrapper for a SelectedIndexCollection that returns the selected indices sorted descending.
		/// </summary>
		private class SelectedIndexCollection : IList<int>
		{
			private readonly ListView.SelectedIndexCollection _list;

			public SelectedIndexCollection(ListView.SelectedIndexCollection list)
			{
				if (list == null)
				{
					throw new ArgumentNullException("list");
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
				_list.CopyTo(array, arrayIndex);
			}

			public int Count
			{
				get
				{
					return _list.Count;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return _list.IsReadOnly;
				}
			}

			/// <summary>
			/// Reports whether the index was selected before the call.
			/// </summary>
			public bool Remove(int item)
			{
				bool wasSelected = _list.Contains(item);
				_list.Remove(item);
				return wasSelected;
			}

			/// <summary>
			/// Copies the indices and sorts them in descending order; for example, a selection of
			/// 2, 7, 4 enumerates as 7, 4, 2. This lets items be removed by index in that order
			/// without shifting the positions still to come. y - x cannot overflow because indices
			/// are non-negative.
			/// </summary>
			public IEnumerator<int> GetEnumerator()
			{
				int[] selectedIndices = new int[_list.Count];
				_list.CopyTo(selectedIndices, 0);

				Array.Sort(selectedIndices, (x, y) => y - x);

				foreach (int i in selectedIndices)
				{
					yield return i;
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
				_list.Add(item);
			}

			public void RemoveAt(int index)
			{
				_list.Remove(this[index]);
			}

			/// <summary>
			/// Reads the base collection's order, not the descending order used by enumeration.
			/// </summary>
			public int this[int index]
			{
				get
				{
					return _list[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}
		}
		#endregion

		#region ListViewItemCollection
		[SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2108:MembersMustDocumentThreadSafety", Justification = "Added by S# conversion tool. Preserve behaviour.")]
		public class ListViewItemCollection : IList<ListViewItem>
		{
			/// <summary>
			/// Raised after each mutation made through this wrapper; changes made directly to the
			/// base collection do not raise it.
			/// </summary>
			public event EventHandler Changed;

			private readonly ListView.ListViewItemCollection _items;

			internal ListViewItemCollection(ListView.ListViewItemCollection listViewItems)
			{
				if (listViewItems == null)
				{
					throw new ArgumentNullException("listViewItems");
				}
				_items = listViewItems;
			}

			protected virtual void OnChanged()
			{
				if (Changed != null)
				{
					Changed(this, EventArgs.Empty);
				}
			}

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
				get
				{
					return _items[index];
				}
				set
				{
					_items[index] = value;
					OnChanged();
				}
			}

			public void Add(ListViewItem item)
			{
				_items.Add(item);
				OnChanged();
			}

			public void Clear()
			{
				// Clearing an empty collection raises no event.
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

			public int Count
			{
				get
				{
					return _items.Count;
				}
			}

			public bool IsReadOnly
			{
				get
				{
					return _items.IsReadOnly;
				}
			}

			public bool Remove(ListViewItem item)
			{
				// An item that is absent raises no event and returns false.
				int index = _items.IndexOf(item);
				if (index >= 0)
				{
					_items.RemoveAt(index);
					OnChanged();
					return true;
				}
				return false;
			}

			public IEnumerator<ListViewItem> GetEnumerator()
			{
				foreach (ListViewItem item in _items)
				{
					yield return item;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Hides the base Items so that mutations go through the wrapper and raise Changed.
		/// </summary>
		public ListViewItemCollection Items { get; }
		#endregion

		public SortableListView()
		{
			// The wrapper and its subscription are set up first so later item changes re-raise the
			// selection event. CreateArrows assigns SmallImageList, and Details view shows the
			// column headers.
			Items = new ListViewItemCollection(base.Items);
			Items.Changed += _items_Changed;
			CreateArrows();
			View = View.Details;
		}

		void _items_Changed(object sender, EventArgs e)
		{
			// hack to fix problem where changes to the items collection don't cause the
			// SelectedIndexChange event to be fired
			OnSelectedIndexChanged(EventArgs.Empty);
		}
		#region SetItemText

		public static void SetItemText([NotNull] ListViewItem item, [NotNull] params string[] text)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			if (text.Length < 1)
			{
				throw new ArgumentOutOfRangeException("text.Length", text.Length, "List must have at least 1 string");
			}

			// Example: ("a", "b", "c") sets the item text to "a" and the subitems to "b" and "c";
			// a null or empty array throws before anything changes.
			item.SubItems.Clear();
			item.Text = text[0];

			// We assume that there are as many columns as text
			for (int i = 1; i < text.Length; i++)
			{
				item.SubItems.Add(text[i]);
			}
		}
		#endregion
	}
}
