using System;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// Runs actions and turns their exceptions into logged, reported errors.
    /// </summary>
    public abstract class ErrorReporterBase
    {
        protected readonly ILogger m_Logger;

        protected ErrorReporterBase(ILogger logger)
        {
            m_Logger = logger;
        }

        protected abstract void ReportError(ErrorEvent errorEvent);

        public void ReportError(Exception exception)
        {
            m_Logger.Error(exception, "Error reported");
            ReportError(new ErrorEvent(exception));
        }

        public void Do(Action action)
        {
            Do(action, e => false, false);
        }

        /// <summary>
        /// Runs the action; an exception that isFatal picks is rethrown when rethrowFatal is set,
        /// every other one is reported.
        /// </summary>
        protected void Do(Action action, Func<Exception, bool> isFatal, bool rethrowFatal)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (rethrowFatal && isFatal(e))
                    throw;
                ReportError(e);
            }
        }
    }
}
