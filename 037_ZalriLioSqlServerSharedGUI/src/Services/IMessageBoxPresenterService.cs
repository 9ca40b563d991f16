/*
 * Builds message box view models: a NoError model, or error details built from an exception or
 * from message text.
 */
using System;

using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IMessageBoxPresenterService
    {
        MessageBoxViewModel NoError { get; }
        MessageBoxViewModel GetErrorDetails(Exception exception);

        MessageBoxViewModel GetErrorDetails(string message);
    }
}
