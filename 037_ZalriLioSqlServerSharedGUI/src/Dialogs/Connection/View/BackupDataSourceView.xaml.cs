/*
 * Code-behind for the backup data source view: clicking a row in the backup table passes that
 * row's backup set to the view model, which asks for passwords.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    public partial class BackupDataSourceView
    {
        public BackupDataSourceView()
            => InitializeComponent();

        /// <summary>
        /// Typed view over the base DataContext; a read gives null when the bound object is of
        /// another type.
        /// </summary>
        public new BackupDataSourceViewModel DataContext
        {
            get { return base.DataContext as BackupDataSourceViewModel; }
            set { base.DataContext = value; }
        }

        private async void HandleRowClick(object sender, MouseButtonEventArgs e)
        {
            // An exception that escapes an async void handler has no caller to reach, so it is
            // caught here and reported.
            try
            {
                //sent by a user clicking a row in the backup table
                if (!(sender is DataGridRow row))
                    return;
                if (!(row.Item is BackupSetViewModel viewModel))
                    return;
                if (DataContext == null)
                    return;
                await DataContext.AskForPasswords(viewModel);
            }
            catch (Exception ex)
            {
                ExceptionReporting.Report(ex);
            }

        }
    }
}
