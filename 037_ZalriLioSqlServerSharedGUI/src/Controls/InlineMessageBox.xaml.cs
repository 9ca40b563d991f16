/*
 * WPF control that exposes an error message, an error type, a show-details flag and a message box
 * view model as dependency properties. It also offers a LaunchShowDetailsDialog command that opens
 * an ErrorWindow over that view model through WindowLauncherService. Its look comes from the
 * default style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    public class InlineMessageBox : UserControl
    {
        /// <summary>
        /// The message defaults to an empty string; the properties below default to Warning, true
        /// and null.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage",
                                        typeof(string),
                                        typeof(InlineMessageBox),
                                        new PropertyMetadata(""));

        public static readonly DependencyProperty ErrorTypeProperty =
            DependencyProperty.Register("ErrorType",
                                        typeof(ErrorType),
                                        typeof(InlineMessageBox),
                                        new PropertyMetadata(ErrorType.Warning));

        public static readonly DependencyProperty HasShowDetailsLinkProperty =
            DependencyProperty.Register("HasShowDetailsLink",
                                        typeof(bool),
                                        typeof(InlineMessageBox),
                                        new PropertyMetadata(true));

        public static readonly DependencyProperty MessageBoxViewModelProperty =
            DependencyProperty.Register("MessageBoxViewModel",
                                        typeof(MessageBoxViewModel),
                                        typeof(InlineMessageBox),
                                        new PropertyMetadata(null));

        private readonly DelegateCommand m_LaunchShowDetailsDialog;

        /// <summary>
        /// Points the default style key at this type, so the style for InlineMessageBox supplies
        /// the template instead of the UserControl one.
        /// </summary>
        static InlineMessageBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InlineMessageBox),
                                                     new FrameworkPropertyMetadata(typeof(InlineMessageBox)));
        }

        public InlineMessageBox()
        {
            // Built once per instance and handed out through LaunchShowDetailsDialog.
            m_LaunchShowDetailsDialog = new DelegateCommand(ExecShowDetailsDialog);
        }

        public string ErrorMessage
        {
            get => (string) GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public ErrorType ErrorType
        {
            get => (ErrorType) GetValue(ErrorTypeProperty);
            set => SetValue(ErrorTypeProperty, value);
        }

        public bool HasShowDetailsLink
        {
            get => (bool) GetValue(HasShowDetailsLinkProperty);
            set => SetValue(HasShowDetailsLinkProperty, value);
        }

        public MessageBoxViewModel MessageBoxViewModel
        {
            get => (MessageBoxViewModel) GetValue(MessageBoxViewModelProperty);
            set => SetValue(MessageBoxViewModelProperty, value);
        }

        public ICommand LaunchShowDetailsDialog => m_LaunchShowDetailsDialog;

        private void ExecShowDetailsDialog(object parameter)
        {
            // Whatever MessageBoxViewModel holds at click time becomes the dialog's data context,
            // null included.
            var window = new ErrorWindow
            {
                DataContext = MessageBoxViewModel
            };

            // Passes the native handle of the hosting window. When the control has no presentation
            // source, or that source is not an HwndSource, zero is passed instead.
            new WindowLauncherService().ShowDialog(window, (PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource)?.Handle ?? System.IntPtr.Zero);
        }
    }
}
