/*
 * Code-behind for the connection error dialog. It reads an IErrorDialogViewModel from DataContext,
 * writes the object name into a text run itself, and forwards the clear-cache button and the copy
 * command to the view model's commands. On first load it fixes its fitted height as the minimum
 * and lets the error text take extra height.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using UiStrings = ZalriLio.SQLPrompt.CommonUI.Properties.UiStrings;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Global")]
    public partial class ConnectionErrorDialogWindow : Window
    {
        /// <summary>
        /// Hides Window.DataContext with a typed property. Setting DataContext through a Window or
        /// FrameworkElement reference skips the ObjectNameRun update.
        /// </summary>
        public IErrorDialogViewModel DataContext
        {
            get { return (IErrorDialogViewModel) base.DataContext; }
            set
            {
                base.DataContext = value;
                if (DataContext != null)
                {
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
            // The cache is cleared before the window closes, so the dialog stays open while
            // unloading runs.
            DataContext.ClearCacheCommand.Execute(null);
            Close();
        }

        private void ErrorDialogWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // After the first layout, manual sizing keeps user resizing from being undone. Lifting
            // the text block's height cap gives the message any extra height, and the fitted
            // height becomes the minimum.
            SizeToContent = SizeToContent.Manual;
            ErrorTextBlock.MaxHeight = double.PositiveInfinity;
            MinHeight = ActualHeight;
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private void CopyCommand(object sender, ExecutedRoutedEventArgs e)
        {
            DataContext.CopyErrorToClipboard.Execute(null);
        }

        private void WindowOnLeftMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
