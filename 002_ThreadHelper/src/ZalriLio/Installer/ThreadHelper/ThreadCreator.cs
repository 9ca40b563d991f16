/*
 * Builds threads whose unhandled exceptions are passed to the WPF dispatcher and re-raised there,
 * wrapping the original, or rethrown on the worker when no WPF application exists.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ZalriLio.Installer.ThreadHelper
{
    public static class ThreadCreator
    {
        public static Thread Create(Action action)
        {
            // The thread is returned unstarted, so the caller must call Start.
            return new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    if (Application.Current != null)
                    {
                        // BeginInvoke queues the throw without waiting, and ApplicationIdle runs
                        // it only after higher-priority dispatcher work.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                            new Action(() =>
                            {
                                throw new Exception("Exception in a wpf thread", e);
                            }));
                    }
                    else
                    {
                        // A bare throw keeps the original stack trace.
                        throw;
                    }
                }
            });
        }
    }
}
