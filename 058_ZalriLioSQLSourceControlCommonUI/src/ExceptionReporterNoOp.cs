/*
 * Implements IExceptionReporter without reporting anything: both methods throw the exception they
 * receive back to the caller.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class ExceptionReporterNoOp : IExceptionReporter
    {
        public void ForceSaReport(Exception exception)
        {
            throw exception;
        }

        public void ReportWithCheckForUserError(Exception exception)
        {
            throw exception;
        }
    }
}
