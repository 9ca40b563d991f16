/*
 * Code-behind for the create database window: it blocks editing of the file type and file group
 * cells on rows marked not editable, and asks the view model to load collations when a combo box
 * drop-down opens.
 */
using ZalriLio.SqlServer.SharedGUI.ViewModels.CreateDatabase;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.CreateDatabase.View
{
    public partial class CreateDatabaseWindow
    {
        public CreateDatabaseViewModel DataContext
        {
            get { return base.DataContext as CreateDatabaseViewModel; }
            set { base.DataContext = value; }
        }

        public CreateDatabaseWindow()
        {
            InitializeComponent();
        }

        private void DataGrid_OnBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (e.Row.Item is DatabaseFileViewModel rowItem && (e.Column == FileTypeColumn || e.Column == FileGroupColumn))
            {
                if (!rowItem.IsEditable)
                    e.Cancel = true;
            }
        }

        private void ComboBox_OnDropDownOpened(object sender, System.EventArgs e)
        {
            // The null-conditional call means that opening the drop-down before a view model is
            // set does nothing.
            DataContext?.PopulateCollationsIfNeeded();
        }
    }
}
