using System;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;

namespace ZalriLio.SQLSourceControl.Engine.Utils
{
    /// <summary>
    /// Runs work on the process thread pool; an exception the work lets out goes to the background
    /// error reporter instead of ending the process.
    /// </summary>
    public class ThreadPool : IThreadPool
    {
        private readonly IBackgroundErrorReporter m_BackgroundErrorReporter;

        public ThreadPool(IBackgroundErrorReporter backgroundErrorReporter)
        {
            m_BackgroundErrorReporter = backgroundErrorReporter;
        }

        public void QueueUserWorkItem(Action action)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(state => m_BackgroundErrorReporter.Do(action));
        }
    }
}
