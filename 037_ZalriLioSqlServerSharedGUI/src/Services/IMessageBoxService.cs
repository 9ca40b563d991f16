/*
 * Shows a message box for an exception, or for a prepared message with given buttons, parented to
 * a native window handle, and returns a ButtonDescription for the outcome.
 */
using System;
using System.Collections.Generic;

using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Message;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IMessageBoxService
    {
        ButtonDescription ShowMessageBox(string title, Exception exception, IntPtr hwndParent);

        ButtonDescription ShowMessageBox(string title, MessageBoxViewModel message, IEnumerable<ButtonDescription> buttons, IntPtr hwndParent);
    }
}
