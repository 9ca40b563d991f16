using System;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.ErrorHandling
{
    /// <summary>
    /// Fetches the exception reporter from the service locator each time a report is made
    /// </summary>
    public class LazilyCreatedExceptionReporter : IExceptionReporter
    {
        /// <summary>
        /// Each call resolves the current reporter, so whichever binding exists at report time is
        /// used.
        /// </summary>
        public void ForceSaReport(Exception exception)
        {
            ServiceLocator.Get<IExceptionReporter>().ForceSaReport(exception);
        }

        public void ReportWithCheckForUserError(Exception exception)
        {
            ServiceLocator.Get<IExceptionReporter>().ReportWithCheckForUserError(exception);
        }
    }
}
