using System;
using ZalriLio.SQLSourceControl.CommonUI.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// The add-in's error reporting as its controls call it: each call goes to the bound
    /// IWithErrorsReported (ErrorDialog.Reporter).
    /// </summary>
    internal static class Reporter
    {
        public static void Do(Action toDo) => ErrorDialog.Reporter.Do(toDo);

        public static T Do<T>(T defaultValue, Func<T> function) => ErrorDialog.Reporter.Do(defaultValue, function);

        public static T DoWithLogging<T>(T defaultValue, string message, Func<T> function) =>
            ErrorDialog.Reporter.DoWithLogging(defaultValue, message, function);

        public static void DoWithObviousExceptionsRethrowAll(Action action) =>
            ErrorDialog.Reporter.DoWithObviousExceptionsRethrowAll(action);
    }
}
