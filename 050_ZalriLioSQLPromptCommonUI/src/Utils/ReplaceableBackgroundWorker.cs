/*
 * Runs one background job at a time on the thread pool and hands its result or exception to the
 * supplied ISynchronizeInvoke, which runs them on its own thread. Starting a job replaces the
 * previous one: a new token object is stored under a lock, and each completion callback runs only
 * if its token is still the active one, so stale results are dropped. Cancellable jobs also get a
 * CancelSignal, which is triggered when the job is replaced or when CancelActiveTask runs. Dispose
 * cancels whatever job is active.
 */
using System;
using System.ComponentModel;
using System.Threading;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public class ReplaceableBackgroundWorker : IDisposable
    {
        /// <summary>
        /// Guards _activeTaskToken and _cancelSignal. It is also held while callbacks run on the
        /// invoker thread, so a replacement cannot slip in between the freshness check and the
        /// callback.
        /// </summary>
        private readonly object _activeTaskLock = new object();
        private readonly ISynchronizeInvoke _invoker;
        /// <summary>
        /// Identifies the latest job by reference. It is null once cancelled, so no pending
        /// callback passes the check.
        /// </summary>
        private object _activeTaskToken;
        /// <summary>
        /// Only RunCancellableTask sets this. RunTask leaves it null after cancelling the previous
        /// job.
        /// </summary>
        private CancelSignal _cancelSignal;

        public ReplaceableBackgroundWorker(ISynchronizeInvoke invoker)
        {
            _invoker = invoker;
        }

        public void RunTask<T>(Func<T> backgroundJob, Action<T> processResult, Action<Exception> errorHandler)
        {
            lock (_activeTaskLock)
            {
                // Invalidates the previous job's token and signals its cancellation before the new
                // token is published. The old job may keep running, but its result is discarded.
                CancelActiveTask();
                var token = new object();
                _activeTaskToken = token;
                ThreadPool.QueueUserWorkItem(a =>
                {
                    var result = default(T);
                    try
                    {
                        result = backgroundJob();
                    }
                    catch (Exception e)
                    {
                        // The exception is marshalled to the invoker thread, and processResult is
                        // not called for a failed job.
                        RunOnMainThreadIfTokenFresh(token, () => errorHandler(e));
                        return;
                    }
                    RunOnMainThreadIfTokenFresh(token, () => processResult(result));
                });
            }
        }

        /// <summary>
        /// Returns the ProgressMeter the job reports into, so the caller can watch progress.
        /// </summary>
        public ProgressMeter RunCancellableTask<T>(Func<CancelSignal, ProgressMeter, T> backgroundJob, Action<T> processResult,
            Action<Exception> errorHandler)
        {
            // These are created as locals so the job's closure keeps these instances even after
            // later calls replace the fields.
            var cancelSignal = new CancelSignal();
            var progress = new ProgressMeter();
            var token = new object();
            lock (_activeTaskLock)
            {
                CancelActiveTask();
                _activeTaskToken = token;
                _cancelSignal = cancelSignal;
                ThreadPool.QueueUserWorkItem(a =>
                {
                    var result = default(T);
                    try
                    {
                        result = backgroundJob(cancelSignal, progress);
                    }
                    catch (OperationCanceledException)
                    {
                        // A job that stops through cancellation reports nothing, neither a result
                        // nor an error.
                        return;
                    }
                    catch (Exception e)
                    {
                        RunOnMainThreadIfTokenFresh(token, () => errorHandler(e));
                        return;
                    }
                    RunOnMainThreadIfTokenFresh(token, () => processResult(result));
                });
            }
            return progress;
        }

        public void CancelActiveTask()
        {
            lock (_activeTaskLock)
            {
                _activeTaskToken = null;
                if (_cancelSignal != null)
                {
                    _cancelSignal.CancelOperation();
                    _cancelSignal = null;
                }
            }
        }

        private void RunOnMainThreadIfTokenFresh(object token, Action action)
        {
            // BeginInvoke queues the callback without waiting, so the pool thread is not blocked
            // by the invoker thread.
            _invoker.BeginInvoke(new Action(() =>
            {
                lock (_activeTaskLock)
                {
                    // A newer RunTask or RunCancellableTask, or a cancel, has replaced or cleared
                    // the token, so this callback is stale.
                    if (_activeTaskToken != token)
                        return;
                    action();
                }
            }), new object[0]);
        }

        public void Dispose()
        {
            CancelActiveTask();
        }
    }
}
