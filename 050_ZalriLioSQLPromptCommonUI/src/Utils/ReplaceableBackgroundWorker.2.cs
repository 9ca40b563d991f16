/*
 * Runs one background job at a time on the thread pool and delivers its result or error back
 * through an ISynchronizeInvoke. The outcome of any job that has since been replaced or cancelled
 * is dropped. Each run stores a fresh token object under _activeTaskLock, and the marshalled
 * callback checks the token under the same lock, so only the latest job's callback can run.
 * Cancellable runs also hand the job a CancelSignal, which the next run or CancelActiveTask
 * triggers.
 */
using ZalriLio.SqlPrompt.Metadata;
using System;
using System.ComponentModel;
using System.Threading;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
  public class ReplaceableBackgroundWorker : IDisposable
  {
    private readonly object _activeTaskLock = new object();
    private readonly ISynchronizeInvoke _invoker;
    /// <summary>
    /// Identity marker of the current job. It is null after cancellation, so no pending callback
    /// matches it.
    /// </summary>
    private object _activeTaskToken;
    private CancelSignal _cancelSignal;

    public ReplaceableBackgroundWorker(ISynchronizeInvoke invoker)
    {
      this._invoker = invoker;
    }

    public void RunTask<T>(
      Func<T> backgroundJob,
      Action<T> processResult,
      Action<Exception> errorHandler)
    {
      object token;
      lock (this._activeTaskLock)
      {
        // Also clears _cancelSignal, so a plain task runs with no signal stored.
        this.CancelActiveTask();
        token = new object();
        this._activeTaskToken = token;
        ThreadPool.QueueUserWorkItem((WaitCallback) (a =>
        {
          T obj = default (T);
          try
          {
            obj = backgroundJob();
          }
          catch (Exception exception)
          {
            this.RunOnMainThreadIfTokenFresh(token, (Action) (() => errorHandler(exception)));
            return;
          }
          this.RunOnMainThreadIfTokenFresh(token, (Action) (() => processResult(obj)));
        }));
      }
    }

    public ProgressMeter RunCancellableTask<T>(
      Func<CancelSignal, ProgressMeter, T> backgroundJob,
      Action<T> processResult,
      Action<Exception> errorHandler)
    {
      CancelSignal cancelSignal = new CancelSignal();
      ProgressMeter progressMeter = new ProgressMeter();
      object token = new object();
      lock (this._activeTaskLock)
      {
        this.CancelActiveTask();
        this._activeTaskToken = token;
        this._cancelSignal = cancelSignal;
        ThreadPool.QueueUserWorkItem((WaitCallback) (a =>
        {
          T obj = default (T);
          try
          {
            obj = backgroundJob(cancelSignal, progressMeter);
          }
          catch (OperationCanceledException)
          {
            // A job stopped by OperationCanceledException returns without calling either handler.
            return;
          }
          catch (Exception exception)
          {
            this.RunOnMainThreadIfTokenFresh(token, (Action) (() => errorHandler(exception)));
            return;
          }
          this.RunOnMainThreadIfTokenFresh(token, (Action) (() => processResult(obj)));
        }));
      }
      return progressMeter;
    }

    public void CancelActiveTask()
    {
      lock (this._activeTaskLock)
      {
        this._activeTaskToken = null;
        if (this._cancelSignal == null)
          return;
        this._cancelSignal.CancelOperation();
        this._cancelSignal = (CancelSignal) null;
      }
    }

    private void RunOnMainThreadIfTokenFresh(object token, Action action)
    {
      // Queued asynchronously, so the token is compared when the callback runs rather than when
      // the job finishes. A job replaced in between is dropped, and action runs while the lock is
      // held.
      this._invoker.BeginInvoke((Delegate) (Action) (() =>
      {
        lock (this._activeTaskLock)
        {
          if (this._activeTaskToken != token)
            return;
          action();
        }
      }), new object[0]);
    }

    public void Dispose()
    {
      this.CancelActiveTask();
    }
  }
}
