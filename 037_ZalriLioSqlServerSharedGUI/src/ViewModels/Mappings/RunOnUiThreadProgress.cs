/*
 * Wraps another progress reporter so each report runs through the WPF application's dispatcher,
 * queued with BeginInvoke, or runs directly when there is no Application.
 */
using System;
using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class RunOnUiThreadProgress<T> : IProgress<T>
    {
        private readonly IProgress<T> m_Underlying;

        public RunOnUiThreadProgress(IProgress<T> underlying)
        {
            m_Underlying = underlying;
        }

        public void Report(T value)
        {
            if (Application.Current == null) // This occurs in the unit tests
                m_Underlying.Report(value);
            else
                Application.Current.Dispatcher.BeginInvoke(new Action(() => m_Underlying.Report(value)));
        }
    }
}
