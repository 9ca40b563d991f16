/*
 * Wraps an action in a thread that reports failures. If the action throws while a WPF application
 * exists, the exception is wrapped and rethrown on the UI dispatcher; otherwise it is rethrown on
 * the worker thread. The returned thread is not started, so the caller must call Start.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Zalrilio.Installer.ThreadHelper
{
    public static class ThreadCreator
    {
        public static Thread Create(Action action)
        {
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
                                              // BeginInvoke only queues the throw, so the worker
                                              // thread ends normally and the error appears on the
                                              // UI thread once it is idle, with the original as
                                              // InnerException.
                                              Application.Current.Dispatcher.BeginInvoke(
                                                  DispatcherPriority.ApplicationIdle,
                                                  new Action(() => { throw new Exception("Exception in a wpf thread", e); }));
                                          }
                                          else
                                          {
                                              // With no WPF application, a bare throw keeps the
                                              // original stack trace, and the exception is
                                              // unhandled on this thread.
                                              throw;
                                          }
                                      }
                                  });
        }
    }
}
