/*
 * Toast-style error popup for one object. Its close handler closes it, and OpenErrorDialog also
 * closes it and then shows the connection error dialog modally, using a view model built by the
 * popup's own view model. The IToastPopup members are explicit implementations that forward to the
 * popup's own Closed event, Left, Top and Show.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    public partial class ErrorPopup : IToastPopup
    {
        public string QualifiedObjectName { get; private set; }

        public IErrorPopupViewModel DataContext
        {
            get { return (IErrorPopupViewModel) base.DataContext; }
            set { base.DataContext = value; }
        }

        public ErrorPopup(string qualifiedObjectName)
        {
            QualifiedObjectName = qualifiedObjectName;
            InitializeComponent();
        }

        public void CloseButton_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();

            // Marking the press handled stops it bubbling, so ancestor mouse-down handlers do not
            // also act on it.
            e.Handled = true;
        }

        private void OpenErrorDialog(object sender, MouseButtonEventArgs e)
        {
            Close();

            // Without a running WPF Application, the popup's own Owner becomes the dialog's owner.
            var owner = (Application.Current == null) ? Owner : Application.Current.MainWindow;
            var dialog = new ConnectionErrorDialogWindow()
            {
                Owner = owner,
                DataContext = DataContext.GetErrorDialogViewModel()
            };
            dialog.ShowDialog();
        }
        
        #region IToastPopup

        event System.EventHandler IToastPopup.Closed
        {
            add { Closed += value; }
            remove { Closed -= value; }
        }

        double IToastPopup.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        double IToastPopup.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        void IToastPopup.Show()
        {
            Show();
        }

        #endregion    
    }
}
