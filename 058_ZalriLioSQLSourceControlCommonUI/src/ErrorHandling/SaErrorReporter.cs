/*
 * Sends errors to the injected IExceptionReporter's ForceSaReport and adds helpers that run work
 * through the base Do. The generic helpers hand back a caller-supplied default when the work does
 * not finish, and the logging helpers wrap the work in Info lines.
 */
using System;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI.ErrorHandling
{
    public class SaErrorReporter : ErrorReporterBase, IWithErrorsReported
    {
        private readonly IExceptionReporter m_ExceptionReporter;

        public SaErrorReporter(IExceptionReporter exceptionReporter) : base(LogManager.GetLogger<SaErrorReporter>())
        {
            m_ExceptionReporter = exceptionReporter;
        }

        protected override void ReportError(ErrorEvent errorEvent)
        {
            // Only the exception is forwarded; any other data on the ErrorEvent is dropped.
            m_ExceptionReporter.ForceSaReport(errorEvent.Exception);
        }

        public void ShowErrorDialog(ErrorEvent errorEvent)
        {
            ReportError(errorEvent);
        }

        public T Do<T>(T defaultValue, Func<T> function)
        {
            // result changes only if function returns, so whenever Do comes back without function
            // completing the caller gets defaultValue: Do(-1, f) yields -1 if f throws and the
            // exception is not rethrown.
            var result = defaultValue;
            Do(() => result = function());
            return result;
        }

        public T DoWithLogging<T>(T defaultValue, string message, Func<T> function)
        {
            var result = defaultValue;
            Do(() =>
            {
                m_Logger.Info("Before {0}", message);
                try
                {
                    result = function();
                }
                finally
                {
                    m_Logger.Info("After {0}", message);
                }
            });
            return result;
        }

        public void DoWithLogging(string message, Action function)
        {
            Do(() =>
            {
                m_Logger.Info("Before {0}", message);
                try
                {
                    function();
                }
                finally
                {
                    m_Logger.Info("After {0}", message);
                }
            });
        }

        public void DoWithObviousExceptionsRethrowAll(Action action)
            => Do(action, SocExceptionUtils.IsErrorFatal, true);

        void IWithErrorsReported.Do(Action toDo)
        {
            Do(toDo);
        }
    }
}
