/*
 * Two exception-reporting entry points, ForceSaReport and ReportWithCheckForUserError, each taking
 * the exception.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;

public interface IExceptionReporter
{
    void ForceSaReport(Exception exception);
    void ReportWithCheckForUserError(Exception exception);
}
