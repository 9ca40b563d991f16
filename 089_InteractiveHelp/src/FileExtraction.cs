/*
 * Runs an extraction of "install.bin" into a target directory on its own worker thread, then runs
 * the project's platform adjustment on the result, timing both steps with a stopwatch. Exceptions
 * from the worker are not thrown; they go to handlers registered through AddExceptionHandler. The
 * nested ExtractionTask adapts this for the installer runner. Creating it registers its handler
 * and starts the worker, and a background thread raises Updated every 200 ms while the worker
 * lives. Its Run joins the worker and turns a captured exception or an abort request into a failed
 * or cancelled status. Progress comes from elapsed time alone, not from the amount extracted.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZalriLio.ToolbeltInstallerWizard.Engine;
using System.Windows.Forms;


#region File Extraction
internal class FileExtraction : IDisposable
{
    private readonly ToolbeltProject toolbeltProject;
    private string directory;
    /// <summary>
    /// Set by StopThread and never cleared, so once set, Start and Extract do nothing for the rest
    /// of this instance's life. It is volatile because the UI, runner and worker threads all read
    /// it.
    /// </summary>
    private volatile bool aborting;
    /// <summary>
    /// Null until Start runs. ExtractionTask reads it directly, which relies on its constructor
    /// calling Start first.
    /// </summary>
    private Thread thread;
    /// <summary>
    /// Multicast delegate changed only under the instance lock, through the Add and
    /// RemoveExceptionHandler methods.
    /// </summary>
    private ThreadExceptionEventHandler exceptionThrown;

    public FileExtraction(ToolbeltProject project, string expandedDirectory)
    {
        if (project == null)
            throw new ArgumentNullException("project");
       
        toolbeltProject = project;
        directory = expandedDirectory;
    }

    /// <summary>
    /// Shared with ExtractionTask, which reads Elapsed from other threads to estimate progress. It
    /// runs only while the extraction and the platform adjustment run.
    /// </summary>
    private System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
    
    /// <summary>
    /// Worker-thread body. It returns at once if an abort was requested before the thread got here.
    /// The finally block stops the stopwatch even on failure, and the catch reports every exception
    /// except an abort through the handlers, so none escapes the thread.
    /// </summary>
    private void Extract()
    {
        
        if (aborting)
            return;

        try {
            stopwatch.Start();
            try {
                ZalriLio.CompressResources.Engine.Extract.File("install.bin", directory);
                // Reached only if the extraction returned normally; a throw from it skips the
                // adjustment.
                toolbeltProject.AdjustForPlatform(directory);
            }
            finally {
                stopwatch.Stop();
            }
        }
        catch (Exception thrown) {
            // Don't fire events out if we're being aborted via a ThreadAbortException
            if (!(thrown is ThreadAbortException))
                OnExceptionThrown(new ThreadExceptionEventArgs(thrown));
        }
    }
    

    /// <summary>
    /// Synchronized locks on this instance, so an add from the UI thread and a remove from the
    /// update thread cannot interleave and lose a delegate.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddExceptionHandler(ThreadExceptionEventHandler handler)
    {
        exceptionThrown += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveExceptionHandler(ThreadExceptionEventHandler handler)
    {
        exceptionThrown -= handler;
    }

    protected virtual void OnExceptionThrown(ThreadExceptionEventArgs e)
    {
        // Copy to local copy to avoid race conditions
        ThreadExceptionEventHandler onExceptionThrown = exceptionThrown;
        if (onExceptionThrown != null)
            onExceptionThrown(this, e);
    }

    /// <summary>
    /// A second call, or any call after StopThread, returns without creating another worker.
    /// </summary>
    public void Start()
    {
        if (thread != null)
            return;

        if (aborting)
            return;
        
        thread = new Thread(new ThreadStart(this.Extract));
        thread.Name = "File extraction thread";
        thread.Start();
    }
    
    /// <summary>
    /// Blocks the caller until the worker ends, whether it finished, failed or was aborted.
    /// </summary>
    public void RunToCompletion()
    {
        Start();
        thread.Join();
    }

    public IInstallRunner CreateRunner()
    {
        return new ExtractionTask(this);
    }

    public void Stop()
    {
        StopThread(true);
    }

    /// <summary>
    /// Sets aborting first, so a worker that has not yet entered Extract returns immediately. Only
    /// a thread in the Running state is aborted, and with join true the call waits for it to end.
    /// Cancel passes false so the UI thread does not block.
    /// </summary>
    public void StopThread(bool join)
    {
        aborting = true;

        if (thread != null) {
            if (thread.ThreadState == ThreadState.Running)
                thread.Abort();

            if (join)
                thread.Join();
        }
    }
    
    /// <summary>
    /// Stops and joins, so disposal blocks until the worker has ended.
    /// </summary>
    public void Dispose()
    {
        Stop();
    }
    
    /// <summary>
    /// Runner and progress source for one extraction. Its constructor starts the work, so calling
    /// CreateRunner begins decompression before Run is ever called.
    /// </summary>
    private class ExtractionTask : IInstallRunner, ITaskProgress
    {
        private readonly FileExtraction fileExtraction;
        /// <summary>
        /// Volatile because status is written on the runner and UI threads and read by progress
        /// consumers on others.
        /// </summary>
        volatile TaskStatus status;
        /// <summary>
        /// Written by the exception handler on the worker thread and read by Run after the join.
        /// </summary>
        volatile Exception exception;
        readonly Thread updateThread;
        readonly float value0;
        
        public ExtractionTask(FileExtraction fileExtraction)
        {
            if (fileExtraction == null)
                throw new ArgumentNullException("fileExtraction");

            this.fileExtraction = fileExtraction;
            this.fileExtraction.AddExceptionHandler(OnExceptionThrown);
            this.fileExtraction.Start();
            
            // Curve value at creation. If the worker had already been running, that share of the
            // curve counts as done, so reported progress still starts at zero.
            value0 = ExponentialProgress(fileExtraction.stopwatch.Elapsed);
            
            updateThread = new Thread(new ThreadStart(UpdateThreadStart));
            // A background thread, so an update loop still polling cannot keep the process alive.
            updateThread.IsBackground = true;
            updateThread.Start();
        }
        
        private void OnExceptionThrown(object sender, ThreadExceptionEventArgs e)
        {
            exception = e.Exception;
        }

        /// <summary>
        /// Polls every 200 ms while the worker is alive so progress displays redraw, then
        /// unregisters the exception handler once the worker has ended.
        /// </summary>
        private void UpdateThreadStart()
        {
            while (fileExtraction.thread.IsAlive) {
                Thread.Sleep(200);
                OnUpdated();
            }
            fileExtraction.RemoveExceptionHandler(OnExceptionThrown);
        }
    
        #region Implementation of IInstallRunner
        /// <summary>
        /// Once the worker has stopped, no task is reported, so a finished extraction adds nothing
        /// to the overall progress.
        /// </summary>
        public System.Collections.Generic.ICollection<ITaskProgress> GetTasks()
        {
            if (fileExtraction.thread.ThreadState == ThreadState.Stopped)
                return new ITaskProgress[0];

            return new ITaskProgress[] {this};
        }

        /// <summary>
        /// Status goes Running, then Completed, Failed or Cancelled. The failure check comes first,
        /// so an exception captured before a cancellation is reported as a failure.
        /// </summary>
        public RunResults Run()
        {
            try {
                status = TaskStatus.Running;
                OnUpdated();
                fileExtraction.RunToCompletion();
                
                if (exception != null) {
                    status = TaskStatus.Failed;
                    OnUpdated();
                    throw new SQLToolbeltInstallerException("File extraction failed", exception);
                }
                
                if (fileExtraction.aborting) {
                    status = TaskStatus.Cancelled;
                    OnUpdated();
                    throw new SQLToolbeltInstallerException("File extraction was cancelled", null);
                }
                
                status = TaskStatus.Completed;
                OnUpdated();
                return RunResults.Success;
            }
            catch (ThreadAbortException) {
                status = TaskStatus.Cancelled;
                OnUpdated();
                throw;
            }
        }
        
        /// <summary>
        /// Does not wait. Run, once its join returns, sees aborting set and reports the
        /// cancellation.
        /// </summary>
        public void Cancel()
        {
            status = TaskStatus.Cancelling;
            OnUpdated();
            fileExtraction.StopThread(false);
        }
        #endregion
        #region Implementation of ITaskProgress
        
        string ITaskProgress.Title {
            get { return "Decompressing files"; }
        }
        
        public event EventHandler Updated;
        public virtual void OnUpdated()
        {
            // Copy to local copy to avoid race conditions
            EventHandler updated = Updated;
            if (updated != null)
                updated(this, EventArgs.Empty);
        }
        
        TaskStatus ITaskProgress.Status {
            get { return status; }
        }
        
        /// <summary>
        /// Computes 1 - e^(-t/10 s): 0 at the start, about 0.63 after 10 s and about 0.95 after 30
        /// s, approaching 1 but never reaching it.
        /// </summary>
        private static float ExponentialProgress(TimeSpan value)
        {
            return 1 - (float)Math.Exp(-(value.TotalMilliseconds / 10000)); // 10s time constant
        }
        
        float ITaskProgress.PercentProgress {
            get {
                // Returns 1 once the worker has stopped, or when value0 is already 1, which also
                // avoids dividing by zero below.
                if ((fileExtraction.thread.ThreadState == ThreadState.Stopped)
                    || (value0 >= 1))
                    return 1;
                
                // The return value is a percentage of a percentage, which is the whole point of value0.
                float scaled_progress = ExponentialProgress(fileExtraction.stopwatch.Elapsed) - value0;
                // Rescales the rest of the curve so the starting point maps to 0. For example,
                // value0 0.2 and a current value of 0.6 give (0.6 - 0.2) / 0.8 = 0.5.
                return scaled_progress / (1 - value0);
            }
        }

        float ITaskProgress.Weight {
            // Weight shrinks by the share of the curve already used at creation; value0 0.2 gives
            // a weight of 0.8.
            get { return 1 * (1 - value0); } // 1 = time
        }
        
        string ITaskProgress.Message {
            get {
                // Only the Cancelling and Cancelled states have a message; every other status
                // yields an empty string.
                switch (status) {
                    case TaskStatus.Cancelling:
                        return ZalriLio.ToolbeltInstallerWizard.UI.Resources.ExtractingFilesCancelling;
                        
                    case TaskStatus.Cancelled:
                        return ZalriLio.ToolbeltInstallerWizard.UI.Resources.ExtractingFilesCancelled;

                }
                
                return string.Empty;
            }
        }
        #endregion
    }
}
#endregion
