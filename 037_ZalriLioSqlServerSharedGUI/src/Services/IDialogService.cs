using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IDialogService
    {
        /// <summary>
        /// Show a view modally in a wizard window.
        /// </summary>
        bool? ShowChildDialog(Window view);

        /// <summary>
        /// dialogResult follows WPF DialogResult: true, false or null.
        /// </summary>
        void Close(bool? dialogResult);
    }
}
