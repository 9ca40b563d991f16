using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// Runs background work so that its errors reach the registered handlers instead of the caller.
    /// </summary>
    public interface IBackgroundErrorReporter
    {
        void ReportError(Exception exception);
        void Do(Action action);
        void DoWithObviousExceptionsNoRethrow(Action action);
        void RegisterHandler(Action<ErrorEvent> handler);
        void UnRegisterHandler(Action<ErrorEvent> handler);
    }
}
