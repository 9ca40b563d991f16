using System;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Builds the message area's view model: an exception shows its message, with its full text
    /// behind Details and a link that reports it; no error shows nothing.
    /// </summary>
    public class MessageBoxPresenterService : IMessageBoxPresenterService
    {
        /// <summary>Null: the screens show no message while there is none.</summary>
        public MessageBoxViewModel NoError => null;

        public MessageBoxViewModel GetErrorDetails(Exception exception)
        {
            return new MessageBoxViewModel(() => ExceptionReporting.Report(exception))
            {
                WindowTitle = "Error",
                FriendlyMessage = exception.Message,
                DetailedMessage = exception.ToString(),
                HasDetailsButton = true,
                HasSendReportLink = true,
                ErrorType = ErrorType.Error
            };
        }

        public MessageBoxViewModel GetErrorDetails(string message)
        {
            return new MessageBoxViewModel(() => { })
            {
                WindowTitle = "Error",
                FriendlyMessage = message,
                ErrorType = ErrorType.Error
            };
        }
    }
}
