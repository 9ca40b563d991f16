using System;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;

namespace ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;

public interface IWithErrorsReported
{
    /// <summary>
    /// This will show a modal error dialog with the information from this errorEvent, and Re-RAise it.
    /// </summary>
    void ShowErrorDialog(ErrorEvent errorEvent);

    /// <summary>
    /// Returns defaultValue when the function throws.
    /// </summary>
    T Do<T>(T defaultValue, Func<T> function);

    T DoWithLogging<T>(T defaultValue, String message, Func<T> function);

    void DoWithLogging(string message, Action function);

    /// <summary>
    /// Unlike Do, this rethrows every exception.
    /// </summary>
    void DoWithObviousExceptionsRethrowAll(Action action);
        
    void Do(Action toDo);
}
