/*
 * Shows modal message boxes through the window launcher and returns the button the user clicked.
 * The exception overload turns the exception into error details through the presenter and offers
 * only the Ok button set. It then calls the general overload, which builds the view model, shows
 * the dialog owned by hwndParent, and reads ClickedButton afterwards.
 */
using System.Collections.Generic;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.View;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Message.View;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public class MessageBoxService : IMessageBoxService
    {
        private readonly IMessageBoxPresenterService m_Presenter;
        private readonly IWindowLauncherService m_WindowLauncher;

        public MessageBoxService(IWindowLauncherService windowLauncher, IMessageBoxPresenterService presenter)
        {
            m_WindowLauncher = windowLauncher;
            m_Presenter = presenter;
        }

        public ButtonDescription ShowMessageBox(string title, System.Exception exception, nint hwndParent)
        {
            return ShowMessageBox(title, m_Presenter.GetErrorDetails(exception), ButtonDescription.Ok, hwndParent);
        }

        public ButtonDescription ShowMessageBox(string title, MessageBoxViewModel message, IEnumerable<ButtonDescription> buttons, nint hwndParent)
        {
            var viewModel = new HoneycombMessageBoxViewModel(buttons, message, title);
            var messageBox = new HoneycombMessageBox
                {
                    DataContext = viewModel
                };

            m_WindowLauncher.ShowDialog(messageBox, hwndParent);

            // The clicked button is read from the view model only after ShowDialog has returned.
            return viewModel.ClickedButton;
        }
    }
}
