/*
 * Code-behind for the connection error window: it shows the object name, closes on the close
 * controls, runs the clear-cache and copy commands, and lets the user drag the window.
 */
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    public partial class ConnectionErrorDialogWindow
    {
        /// <summary>
        /// Hides the base DataContext with a typed one; the getter casts, so a view model of any
        /// other type throws here.
        /// </summary>
        public new IErrorDialogViewModel DataContext
        {
            get => (IErrorDialogViewModel) base.DataContext;
            set
            {
                base.DataContext = value;

                if (DataContext != null)
                {
                    // The name is written into the text run directly, so it shows the value at
                    // assignment time only.
                    ObjectNameRun.Text = DataContext.ObjectName;
                }
            }
        }

        public ConnectionErrorDialogWindow()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            InitializeComponent();
        }
        
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        
        private void CloseButtonOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        
        private void ClearCacheButtonClick(object sender, RoutedEventArgs e)
        {
            DataContext.ClearCacheCommand.Execute(null);
            Close();
        }
        
        private void ErrorDialogWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // After the first layout, manual sizing lets the user resize the window, the error
            // text can grow without a height limit, and the loaded height becomes the minimum.
            SizeToContent = SizeToContent.Manual;
            ErrorTextBlock.MaxHeight = double.PositiveInfinity;
            MinHeight = ActualHeight;
        }

        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
            => DataContext.CopyErrorToClipboard.Execute(null);

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
