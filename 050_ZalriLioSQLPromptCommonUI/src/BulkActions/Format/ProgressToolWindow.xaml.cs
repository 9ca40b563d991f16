/*
 * Forwards Cancel clicks and row clicks on an error to commands on the view model, which must be
 * set as DataContext or the casts throw.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format
{
    public partial class ProgressToolWindow
    {
        public ProgressToolWindow()
        {
            InitializeComponent();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            ((ProgressToolWindowViewModel)DataContext).CancelCommand.Execute(null);
        }

        private void RowDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Acts only for the left button when the grid's selected item is an ErrorRowViewModel;
            // anything else is ignored.
            if ((e.ChangedButton == System.Windows.Input.MouseButton.Left) && dataGrid?.SelectedItem is ErrorRowViewModel errorRowViewModel)
            {
                ((ProgressToolWindowViewModel)DataContext).OpenFileCommand.Execute(errorRowViewModel);
            }
        }
    }
}
