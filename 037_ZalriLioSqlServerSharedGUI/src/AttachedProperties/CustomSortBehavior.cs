using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ZalriLio.SqlServer.SharedGUI.AttachedProperties
{
	/// <summary>
	/// Lets a grid column sort through its own ICustomSorter: a grid with AllowCustomSort sorts a
	/// column that has a CustomSorter with it (flipping the direction on each header click) instead
	/// of by property value.
	/// </summary>
	public static class CustomSortBehavior
	{
		public static readonly DependencyProperty CustomSorterProperty = DependencyProperty.RegisterAttached(
			"CustomSorter", typeof(ICustomSorter), typeof(CustomSortBehavior));

		public static readonly DependencyProperty AllowCustomSortProperty = DependencyProperty.RegisterAttached(
			"AllowCustomSort", typeof(bool), typeof(CustomSortBehavior), new UIPropertyMetadata(false, OnAllowCustomSortChanged));

		public static ICustomSorter GetCustomSorter(DataGridColumn column) => (ICustomSorter) column.GetValue(CustomSorterProperty);

		public static void SetCustomSorter(DataGridColumn column, ICustomSorter value) => column.SetValue(CustomSorterProperty, value);

		public static bool GetAllowCustomSort(DataGrid grid) => (bool) grid.GetValue(AllowCustomSortProperty);

		public static void SetAllowCustomSort(DataGrid grid, bool value) => grid.SetValue(AllowCustomSortProperty, value);

		/// <summary>Sorts the view with the sorter by the column's SortMemberPath, and marks the column sorted.</summary>
		public static void SetCustomSort(ICustomSorter sorter, ListCollectionView view, ListSortDirection direction, DataGridColumn column)
		{
			sorter.SortDirection = direction;
			sorter.SortMemberPath = column.SortMemberPath;
			column.SortDirection = direction;
			view.CustomSort = sorter;
		}

		private static void OnAllowCustomSortChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var grid = (DataGrid) d;
			grid.Sorting -= HandleCustomSorting;
			if ((bool) e.NewValue)
				grid.Sorting += HandleCustomSorting;
		}

		private static void HandleCustomSorting(object sender, DataGridSortingEventArgs e)
		{
			var sorter = GetCustomSorter(e.Column);
			var grid = (DataGrid) sender;
			if (sorter == null || !(CollectionViewSource.GetDefaultView(grid.ItemsSource) is ListCollectionView view))
				return;

			e.Handled = true;
			var direction = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			foreach (var column in grid.Columns)
				column.SortDirection = null;
			SetCustomSort(sorter, view, direction, e.Column);
		}
	}
}
