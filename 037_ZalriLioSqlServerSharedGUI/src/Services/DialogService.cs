using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The dialog host of one window: shows child dialogs owned by it, and closes it with a result.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IWindowLauncherService m_WindowLauncherService;
        private readonly Window m_Window;

        public DialogService(IWindowLauncherService windowLauncherService, Window window)
        {
            m_WindowLauncherService = windowLauncherService;
            m_Window = window;
        }

        public bool? ShowChildDialog(Window view)
        {
            view.Owner = m_Window;
            return m_WindowLauncherService.ShowDialog(view);
        }

        public void Close(bool? dialogResult)
        {
            // Setting a result closes a modal window; without one it is closed plainly.
            if (dialogResult.HasValue)
                m_Window.DialogResult = dialogResult;
            else
                m_Window.Close();
        }
    }
}
