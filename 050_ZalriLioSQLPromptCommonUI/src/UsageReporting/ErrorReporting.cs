using System;
using System.Collections.Generic;
using log4net;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.UI;

namespace ZalriLio.SQLPrompt.UsageReporting.ErrorReporting
{
    /// <summary>
    /// Runs add-in actions so that an exception does not reach the host, and records errors.
    /// Errors are written to the local log only; no report leaves this machine.
    /// </summary>
    public static class ErrorReporter
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(ErrorReporter));

        private static readonly HashSet<string> s_Sent = new HashSet<string>();

        public static void Do(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                SendError(ex);
            }
        }

        public static void DoWithoutUI(Action action) => Do(action);

        public static void SendError(Exception exception) => SendError(exception?.Message, exception);

        public static void SendError(string message, Exception exception)
        {
            s_Log.Error(message, exception);
        }

        public static void SendErrorWithoutRateLimit(string message, Exception exception) => SendError(message, exception);

        public static void SendErrorWithRateLimit(Exception exception) => SendErrorWithRateLimit(exception?.Message, exception);

        /// <summary>
        /// The same message with the same kind of exception is recorded once per session.
        /// </summary>
        public static void SendErrorWithRateLimit(string message, Exception exception)
        {
            lock (s_Sent)
            {
                if (!s_Sent.Add(message + "|" + exception?.GetType().FullName)) return;
            }
            SendError(message, exception);
        }

        public static void ShowError(Exception exception) => ErrorReporterWithUI.ShowError(exception);
    }

    /// <summary>
    /// Like <see cref="ErrorReporter"/>, and the user also sees the error, in the dialog of
    /// <see cref="UIFactory"/> when one is set.
    /// </summary>
    public static class ErrorReporterWithUI
    {
        public static IErrorReportingUIFactory UIFactory { get; set; }

        public static void Do(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        public static void ShowError(Exception exception)
        {
            ErrorReporter.SendError(exception);
            var ui = UIFactory?.Create(exception?.ToString(), exception?.Message, null);
            if (ui != null && ui.GetUserConsentToSendReport())
                ErrorReporter.SendError("The user asked for this error to be reported", exception);
        }
    }
}

namespace ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.UI
{
    public interface IErrorReportingUI
    {
        bool GetUserConsentToSendReport();
    }

    public interface IErrorReportingUIFactory
    {
        IErrorReportingUI Create(string errorMessage, string description, string emailAddress);
    }
}

namespace ZalriLio.SQLPrompt.UsageReporting.ErrorReporting.CrashReport
{
    /// <summary>
    /// What a crash report would carry besides the exception: the script of the active editor,
    /// kept current by EditorWindowController. Reports stay on this machine.
    /// </summary>
    public static class ExceptionReportingController
    {
        public static ZalriLio.SqlPrompt.Metadata.Script.IScriptProvider ScriptProvider { get; set; }
    }
}
