/*
 * Code-behind for the grid that maps server and database patterns to environments. A drop-down
 * marker item raises EditEnvironmentsClicked instead of staying selected. Pasting into the
 * environment column matches the text against environment names, ignoring case, so "PROD" selects
 * "Prod". Text that matches no environment is ignored.
 */
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views
{
	public partial class TabColoringGrid
	{
		/// <summary>
		/// The hosting page subscribes to this event to open the environment editor.
		/// </summary>
		public event System.Action EditEnvironmentsClicked;

		public TabColoringGrid()
		{
			InitializeComponent();
		}

		private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var comboBox = (ComboBox)sender;
			// Setting SelectedItem again raises this event once more, but the restored item is not
			// the marker, so this does not loop. When there was no previous item, the selection
			// becomes null.
			if (comboBox.SelectedItem is EditEnvironmentsHyperLinkViewModel)
			{
				// revert to the last selected item
				comboBox.SelectedItem = e.RemovedItems.OfType<object>().FirstOrDefault();
			}
		}

		private void EditEnvironments_OnClick(object sender, RoutedEventArgs e)
		{
			EditEnvironmentsClicked?.Invoke();
		}

		private void PastingEnvironment(object sender, DataGridCellClipboardEventArgs e)
		{
			var wantedEnvironment = (string)e.Content;
			var coloredConnection = (ColoredConnectionViewModel)e.Item;
			var gridDataContext = (TabColoringGridViewModel)this.DataContext;

			var environment = gridDataContext.Environments.FirstOrDefault(x =>
				string.Equals(x.Name, wantedEnvironment, System.StringComparison.OrdinalIgnoreCase));

			// If not found, leave environment unchanged
			if (environment != null)
			{
				coloredConnection.Environment = environment;
			}
		}

		private void AddRowHyperlink_OnClick(object sender, RoutedEventArgs e)
		{
			_dataGrid.AddNewRow();
		}
	}
}
