/*
 * Exposes the base error reporter through IBackgroundErrorReporter. Each interface member is
 * implemented explicitly and forwards straight to the base member of the same name, so callers
 * holding the interface get the base behaviour.
 */
using System;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.CommonUI.ErrorHandling
{
    public class BackgroundErrorReporter : BackgroundErrorReporterBase, IBackgroundErrorReporter
    {
        public BackgroundErrorReporter(ILogger logger) : base(logger)
        {
        }

        /// <summary>
        /// Passes SocExceptionUtils.IsErrorFatal as the predicate and false as the third argument;
        /// SaErrorReporter.DoWithObviousExceptionsRethrowAll calls the same base overload with
        /// true.
        /// </summary>
        public void DoWithObviousExceptionsNoRethrow(Action action)
            => Do(action, SocExceptionUtils.IsErrorFatal, false);

#pragma warning disable S2674 // Method hiding will lead to incorrect API consumption effects
        void IBackgroundErrorReporter.ReportError(Exception exception)
        {
            base.ReportError(exception);
        }

        void IBackgroundErrorReporter.Do(Action action)
        {
            base.Do(action);
        }

        void IBackgroundErrorReporter.RegisterHandler(Action<ErrorEvent> handler)
        {
            base.RegisterHandler(handler);
        }

        void IBackgroundErrorReporter.UnRegisterHandler(Action<ErrorEvent> handler)
        {
            base.UnRegisterHandler(handler);
        }
    }
}
