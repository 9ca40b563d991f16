/*
 * Runs CommandManager.InvalidateRequerySuggested synchronously on the current WPF application's
 * dispatcher, so commands re-query CanExecute even when called from another thread; with no
 * Application, nothing runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZalriLio.Installer.UI
{
    internal class DispatcherInvoker
    {
        public static void InvalidateRequerySuggested()
        {
            InvokeAction(CommandManager.InvalidateRequerySuggested);
        }


        private static void InvokeAction(Action action)
        {
            var currentApplication = Application.Current;
            if (currentApplication != null)
                currentApplication.Dispatcher.Invoke(action);
        }
    }
}
