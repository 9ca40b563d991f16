/*
 * Code-behind for the toast popup that reports a connection error for one qualified object name
 * and opens the full error dialog on a mouse press.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    public partial class ErrorPopup : IToastPopup
    {
        public string QualifiedObjectName { get; private set; }

        public new IErrorPopupViewModel DataContext
        {
            get => (IErrorPopupViewModel) base.DataContext;
            set => base.DataContext = value;
        }

        public ErrorPopup(string qualifiedObjectName)
        {
            QualifiedObjectName = qualifiedObjectName;
            InitializeComponent();
        }
        
        public void CloseButton_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            // Marking the press handled stops it routing on to other handlers.
            e.Handled = true;
        }

        private void OpenErrorDialog(object sender, MouseButtonEventArgs e)
        {
            Close();

            // The dialog's owner is the application's main window when a WPF application exists,
            // and otherwise the popup's own owner; ShowDialog then blocks until the dialog closes.
            var owner = Application.Current == null ? Owner : Application.Current.MainWindow;
            var connectionErrorDialogWindow = new ConnectionErrorDialogWindow
            {
                Owner = owner,
                DataContext = DataContext.GetErrorDialogViewModel()
            };

            connectionErrorDialogWindow.ShowDialog();
        }
    }
}
