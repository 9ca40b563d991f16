using System;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
    /// <summary>
    /// Picks how a failed step's exception is reported when its link in the progress grid is
    /// clicked (written from the callers): through the bound exception reporter.
    /// </summary>
    internal sealed class ExceptionReportingStrategyFactory
    {
        readonly IExceptionReporter m_ExceptionReporter;

        public ExceptionReportingStrategyFactory(IExceptionReporter exceptionReporter)
        {
            m_ExceptionReporter = exceptionReporter;
        }

        public IExceptionReportingStrategy Create(Exception exception)
        {
            return new ExceptionReporterStrategy(m_ExceptionReporter, exception);
        }

        sealed class ExceptionReporterStrategy : IExceptionReportingStrategy
        {
            readonly IExceptionReporter m_ExceptionReporter;
            readonly Exception m_Exception;

            public ExceptionReporterStrategy(IExceptionReporter exceptionReporter, Exception exception)
            {
                m_ExceptionReporter = exceptionReporter;
                m_Exception = exception;
            }

            public void Report()
            {
                m_ExceptionReporter.ReportWithCheckForUserError(m_Exception);
            }
        }
    }
}
