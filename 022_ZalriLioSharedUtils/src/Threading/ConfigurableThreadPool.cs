#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using System.Threading;


#endregion

namespace ZalriLio.Shared.Utils.Threading
{
    ///<summary>
    /// A simple thread pool that raises an event for unhandled exceptions upon task completion.
    ///</summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = ZalriLioKeys.ZalriLioPublicKeyWith0x)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class ConfigurableThreadPool : DisposableBase
    {
        #region Constants

        private const string ERR_MAXTHREADS = @"ERR_MAXTHREADS";
        private const string ERR_NOINVOKEMETHOD = @"ERR_NOINVOKEMETHOD";
        private const string ERR_INVALIDPARMCOUNT = @"ERR_INVALIDPARMCOUNT";
        private const string ERR_NULLVALUETYPE = @"ERR_NULLVALUETYPE";
        private const string ERR_CANNOTASSIGN = @"ERR_CANNOTASSIGN";

        #endregion

        #region Static Variables

        private static readonly System.Resources.ResourceManager s_Resources = new System.Resources.ResourceManager(typeof(ConfigurableThreadPool));
        private static readonly object[] s_EmptyParms = new object[0];

        #endregion

        #region Member Variables

        private readonly object m_WorkItemsLock = new object();
        private readonly object m_WorkerThreadLock = new object();

        private int m_MaxThreads;
        private ThreadPriority m_Priority;
        private bool m_UseBackgroundThreads;
        private IList<WorkerThread> m_CreatedThreads;
        private Queue<WorkItem> m_WorkItems;
        private Queue<WorkerThread> m_AvailableThreads;
        private Thread m_ManagerThread;
        private bool m_WaitForExitOnDispose;
        private bool m_IsDelegateValidationEnabled = true;
        private bool m_IsDisposing;

        #endregion

        #region Events

        /// <summary>
        /// Subscribe to this event to be notified when an unhandled exception is thrown during async invocation.
        /// </summary>
        public event UnhandledExceptionEventHandler UnhandledException;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Instantiates a thread pool with 4 * NumberOfProcessors (or 4, if that can't be determined)
        /// simultaneous threads at <see cref="ThreadPriority.Lowest"/> that use foreground threading.
        /// </summary>
        public ConfigurableThreadPool() : this( MachineConfig.NumberOfProcessors * 4 ) { }

        /// <summary>
        /// Instantiates a thread pool with a customized thread count
        /// at <see cref="ThreadPriority.Lowest"/> that use foreground threading.
        /// </summary>
        /// <param name="maxThreads">The number of simultaneous threads this thread pool uses.</param>
        public ConfigurableThreadPool( int maxThreads ) : this( maxThreads, ThreadPriority.Lowest ) { }

        /// <summary>
        /// Instantiates a thread pool with a customized thread count
        /// and default thread priority that use foreground threading.
        /// </summary>
        /// <param name="maxThreads">The number of simultaneous threads this thread pool uses.</param>
        /// <param name="defaultPriority">The priority of the worker threads this thread pool creates.</param>
        public ConfigurableThreadPool( int maxThreads, ThreadPriority defaultPriority ) : this(maxThreads,
                                                                                               defaultPriority, false) { }

        /// <summary>
        /// Instantiates a thread pool with a customized thread count
        /// and default background thread state at <see cref="ThreadPriority.Lowest"/> priority.
        /// </summary>
        /// <param name="maxThreads">The number of simultaneous threads this thread pool uses.</param>
        /// <param name="useBackgroundThreads">If true, this pool's threads will simply die if all foreground threads exit.
        /// If false, this pool's threads will not die until all foreground threads have exited.</param>
        public ConfigurableThreadPool( int maxThreads, bool useBackgroundThreads ) : this( maxThreads,
                                                                                           ThreadPriority.Lowest,
                                                                                           useBackgroundThreads ) { }

        /// <summary>
        /// Instantiates a thread pool with a customized thread count, default thread priority,
        /// and default background thread state.
        /// </summary>
        /// <param name="maxThreads">The number of simultaneous threads this pool uses.</param>
        /// <param name="defaultPriority">The priority of the worker threads this pool creates.</param>
        /// <param name="useBackgroundThreads">If true, this pool's threads will simply die if all foreground threads exit.
        /// If false, this pool's threads will not die until all foreground threads have exited.</param>
        public ConfigurableThreadPool( int maxThreads, ThreadPriority defaultPriority, bool useBackgroundThreads )
        {
            // check values and throw exceptions on bad values
            if( maxThreads < 1 ) throw new ArgumentOutOfRangeException( @"maxThreads", maxThreads,
                                                        s_Resources.GetString( ERR_MAXTHREADS ) );

            // create a manager thread that processes requests
            m_MaxThreads            = maxThreads;
            // Worker threads read this value when they are constructed, so it is the priority new
            // threads start with; the setter below also pushes changes to threads already created.
            m_Priority              = defaultPriority;
            m_UseBackgroundThreads  = useBackgroundThreads;
            m_CreatedThreads        = new List<WorkerThread>();
            m_WorkItems             = new Queue<WorkItem>();
            m_AvailableThreads      = new Queue<WorkerThread>();
            // The manager thread pairs one free worker with one queued item at a time. It starts
            // here, so it begins waiting for work before any BeginInvoke call can arrive.
            m_ManagerThread         = new Thread( RunManager );
            m_ManagerThread.Name = @"ConfigurableThreadPool manager thread";
            // The manager uses the same background setting as the workers. A foreground pool
            // therefore keeps the process alive until it is disposed, even when it has no work.
            m_ManagerThread.IsBackground         = m_UseBackgroundThreads;
            m_ManagerThread.Priority             = m_Priority;
            m_ManagerThread.Start();
        }

        private void OnUnhandledException(Exception unhandled)
        {
            // The handler is read once into a local, so a subscriber that detaches between the
            // check and the call cannot cause a NullReferenceException on the worker thread.
            UnhandledExceptionEventHandler handler = UnhandledException;
            if (handler != null)
            {
                handler(this, new UnhandledExceptionEventArgs(unhandled, false));
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The number of worker threads this thread pool maintains.
        /// </summary>
        public int MaxThreadCount
        {
            get { return m_MaxThreads; }
        }

        /// <summary>
        /// The number of worker threads this thread pool has created.
        /// </summary>
        public int CurrentThreadCount
        {
            get
            {
                int count;
                lock( m_WorkerThreadLock )
                {
                    count = m_CreatedThreads.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// The number of worker threads this thread pool has in use.
        /// </summary>
        public int BusyThreadCount
        {
            get
            {
                int count;
                lock( m_WorkerThreadLock )
                {
                    // Busy means created but not waiting in the available queue. The count is read
                    // under the worker lock so the two counts match. For example, 5 created and 2
                    // available gives 3 busy.
                    count = m_CreatedThreads.Count - m_AvailableThreads.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// The number of worker threads this thread pool has created which aren't busy.
        /// </summary>
        public int AvailableThreadCount
        {
            get
            {
                int count;
                lock( m_WorkerThreadLock )
                {
                    count = m_AvailableThreads.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Items pending invocation in the thread pool queue.
        /// </summary>
        public int PendingItemCount
        {
            get
            {
                int count;
                lock( m_WorkItemsLock )
                {
                    count = m_WorkItems.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Convenience API to tell if any items have been invoked on a foreground thread and are not complete
        /// or are queued and waiting for threads. A true return value indicates
        /// that calling Dispose could cause the thread pool to wait for that completion.
        /// </summary>
        public bool IsBusy
        {
            // The two counts are taken under different locks, one after the other. The result is a
            // snapshot and can be stale by the time it returns.
            get { return BusyThreadCount > 0 || PendingItemCount > 0; }
        }

        /// <summary>
        /// Sets the priority of this pool's manager and worker threads, including threads already created.
        /// </summary>
        public ThreadPriority ThreadPriority
        {
            get { return m_Priority; }
            set
            {
                // safely set the priority of the thread pool threads
                lock( m_WorkerThreadLock )
                {
                    m_Priority              = value;
                    m_ManagerThread.Priority = value;
                    // Threads created after this point read m_Priority in their constructor. That
                    // field is set above under the same lock, so every thread ends up with the new
                    // value.
                    for( int i = 0, count = m_CreatedThreads.Count; i < count; i++ )
                        m_CreatedThreads[i].ThreadPriority = m_Priority;
                }
            }
        }

        /// <summary>
        /// Indicates whether worker threads will be background threads.
        /// </summary>
        public bool UseBackgroundThreads
        {
            get { return m_UseBackgroundThreads; }
        }

        /// <summary>
        /// Controls whether this object will wait for all worker threads
        /// to exit before being disposed.
        /// </summary>
        /// <remarks>
        /// If true, the pool will wait for all worker threads to complete before disposing.
        /// Meaning, to prevent a dispose hang, all worker threads will have to exit normally.
        /// </remarks>
        public bool WaitForExitOnDispose
        {
            get { return m_WaitForExitOnDispose; }
            set { m_WaitForExitOnDispose = value; }
        }

        /// <summary>
        /// Indicates whether invocation parameters should be validated against the method delegate parameters.
        /// </summary>
        public bool IsDelegateValidationEnabled
        {
            get { return m_IsDelegateValidationEnabled; }
            set { m_IsDelegateValidationEnabled = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to invoke.</param>
        /// <exception cref="ArgumentException">method is invalid.</exception>
        public IAsyncResult BeginInvoke( Delegate method )
        {
            return BeginInvoke( method, (AsyncCallback) null );
        }

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to invoke.</param>
        /// <param name="parms">The parameters to pass to the method.</param>
        /// <exception cref="ArgumentException">method or parms are invalid.</exception>
        public IAsyncResult BeginInvoke( Delegate method, object[] parms )
        {
            return BeginInvoke( method, parms, null );
        }

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to invoke.</param>
        /// <param name="callback">The delegate to invoke when the method completes.</param>
        /// <exception cref="ArgumentException">method is invalid.</exception>
        /// <remarks>
        /// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
        /// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
        /// </remarks>
        public IAsyncResult BeginInvoke( Delegate method, AsyncCallback callback )
        {
            // Passing the shared empty array keeps a parameterless call from failing the
            // parameter-count check for a delegate with no parameters.
            return BeginInvoke( method, s_EmptyParms, callback );
        }
		
		/// <summary>
		/// Invokes the given method on a plain thread.
		/// </summary>
		/// <param name="method">The method to invoke.</param>
		/// <param name="parms">The parameters to pass to the method.</param>
		/// <param name="callback">The delegate to invoke when the method completes.</param>
		/// <exception cref="ArgumentException">method or parms are invalid.</exception>
		/// <remarks>
		/// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
		/// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
		/// </remarks>
		public IAsyncResult BeginInvoke( Delegate method, object[] parms, AsyncCallback callback )
		{
			// A result is created only on the BeginInvoke path. Invoke passes null, so its return
			// value and exception are never stored, and its callback receives null.
			PoolAsyncResult result = new PoolAsyncResult();
			QueueWorkItem( method, parms, callback, result );
			return result;
		}

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to call.</param>
        /// <remarks>
        /// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
        /// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
        /// </remarks>
        public void Invoke( Delegate method )
        {
            Invoke( method, new object[0] );
        }

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to call.</param>
        /// <param name="callback">The delegate to invoke when the method completes.</param>
        /// <remarks>
        /// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
        /// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
        /// </remarks>
        public void Invoke( Delegate method, AsyncCallback callback )
        {
            Invoke( method, new object[0], callback );
        }

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to call.</param>
        /// <param name="parms">The parameters to pass to the method.</param>
        /// <remarks>
        /// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
        /// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
        /// </remarks>
        public void Invoke( Delegate method, object[] parms )
        {
            Invoke( method, parms, null );
        }

        /// <summary>
        /// Invokes the given method on a plain thread.
        /// </summary>
        /// <param name="method">The method to call.</param>
        /// <param name="parms">The parameters to pass to the method.</param>
        /// <param name="callback">The delegate to invoke when the method completes.</param>
        /// <remarks>
        /// When sending this work item, make sure your target is not inside a method on this object; that is, don't put 
        /// anything here that looks like EndInvoke or endInvokeDelegate. This can cause a hang.
        /// </remarks>
        public void Invoke( Delegate method, object[] parms, AsyncCallback callback )
        {
            QueueWorkItem( method, parms, callback, null );
        }

        /// <summary>
        /// Retrieves the result of the one of 
        /// the BeginInvoke overloads.
        /// </summary>
        /// <param name="result">The result of the BeginInvoke call to return.</param>
        /// <returns>The return value of the called method or null if it doesn't have one.</returns>
        /// <exception cref="ArgumentNullException">If the IAsyncResult param is null</exception>
        /// <exception cref="ArgumentException">If the IAsyncResult wasn't returned from one of the BeginInvoke overloads.</exception>
        /// <remarks>If the BeginInvoke'd method threw an exception, that exception is rethrown.</remarks>
        public object EndInvoke( IAsyncResult result )
        {
            CheckDisposed();
            if( result == null ) throw new ArgumentNullException( @"result" );
            PoolAsyncResult poolResult = result as PoolAsyncResult;
            // Only results created by this class can be ended. A result from another pool instance
            // also passes this check, because the type is private to the class, not to the
            // instance.
            if( poolResult == null ) throw new ArgumentException();

            // Both GetException and GetResult block until the worker records an outcome. The
            // exception is rethrown as is, so its original stack trace is replaced.
            Exception exception = poolResult.GetException();
            if( exception != null ) throw exception;

            object parmResult = poolResult.GetResult();
            // The result is disposed only on success. When the call threw, the wait handle is
            // never closed here.
            poolResult.Dispose();

            return parmResult;
        }

        /// <summary>
        /// Attempts to cancel any pending tasks. Any currently executing tasks are allowed to complete.
        /// </summary>
        public void CancelPendingTasks()
        {
            lock (m_WorkItemsLock)
            {
                foreach (WorkItem item in m_WorkItems)
                {
                    // Cancelled items stay in the queue. Each one still occupies a worker, which
                    // then reports an OperationCanceledException through the result and the
                    // UnhandledException event, and still runs its callback.
                    item.IsCancelled = true;
                }
            }
        }
        #endregion

        #region Private Methods

        private void QueueWorkItem( Delegate method, object[] parms, AsyncCallback callback, PoolAsyncResult result )
        {
            CheckDisposed();
            // check params and ensure there is really a method to invoke
            if( method == null ) throw new ArgumentNullException( @"method" );
            // A null parms array is treated as no arguments, so delegates with no parameters can
            // be queued with null.
            if( parms == null ) parms = s_EmptyParms;
            // Validation runs on the caller's thread, so binding errors surface as
            // ArgumentException at the call, not later on a worker.
            if (IsDelegateValidationEnabled)
            {
				ValidateDelegate(method, parms);
			}

            lock( m_WorkItemsLock )
            {
                m_WorkItems.Enqueue( new WorkItem( method, parms, callback, result ) );
                // This wakes the manager thread if it is blocked in DequeueWorkItem.
                Monitor.PulseAll( m_WorkItemsLock );
            }
        }

        // Takes a given method and a set of parameters,
        // and ensures that they will perform a successful binding.
        private void ValidateDelegate( Delegate method, object[] parms )
        {
            Type type = method.GetType();
            // Every delegate type has a public Invoke method whose signature matches the delegate.
            // Checking its parameters therefore mirrors the binding the worker performs later.
            MethodInfo infoInvoke = type.GetMethod( @"Invoke" );
            if( infoInvoke == null )
                throw new ArgumentException( string.Format( s_Resources.GetString( ERR_NOINVOKEMETHOD ), type ), @"method" );

            ParameterInfo[] parmInfos = infoInvoke.GetParameters();

            // check length
            if( parmInfos.Length != parms.Length )
                throw new ArgumentException( string.Format( s_Resources.GetString( ERR_INVALIDPARMCOUNT ),
                                                            type,
                                                            parmInfos.Length,
                                                            parms.Length ),
                                             @"parms" );

            // check types
            Type parmType;
            for (int i = 0, count = parmInfos.Length; i < count; i++)
            {
                parmType = parmInfos[i].ParameterType;
                if( parms[i] == null )
                {
                    // A null argument is allowed for any reference type and for Nullable<T>,
                    // whose Invoke parameter is a value type.
                    if (parmType.IsValueType && Nullable.GetUnderlyingType(parmType) == null) // only complain if the type isn't a reference or nullable type.
                    {
                        throw new ArgumentException(string.Format(s_Resources.GetString(ERR_NULLVALUETYPE),
                                                                  parmInfos[i].Name, type), @"parms");
                    }
                }
                else if( !parmType.IsAssignableFrom( parms[i].GetType() ) )
                {
                    throw new ArgumentException( string.Format( s_Resources.GetString( ERR_CANNOTASSIGN ),
                                                                parmInfos[i].Name, type, parmType, parms[i].GetType() ),
                                                 @"parms" );
                }
            }
        }

        private WorkItem DequeueWorkItem()
        {
            WorkItem work;
            lock( m_WorkItemsLock )
            {
                // The loop guards against spurious wakeups. Disposal pulses this lock so the
                // manager can leave the wait.
                while( m_WorkItems.Count == 0 && !IsDisposed && !m_IsDisposing )
                {
                    Monitor.Wait( m_WorkItemsLock );
                }
                // Throws ObjectDisposedException out to RunManager, which swallows it. Dispose has
                // already completed any queued items with an ObjectDisposedException.
                CheckDisposed();
                if( m_IsDisposing ) throw new ObjectDisposedException( GetType().Name );

                work = m_WorkItems.Dequeue();
            }
            return work;
        }

        private void WorkerThreadExitHandler( object sender, EventArgs args )
        {
            WorkerThread thread = sender as WorkerThread;
            // This handler is attached only to WorkerThread instances, so the check guards only
            // against unexpected senders.
            if( thread == null ) return;

            lock( m_WorkerThreadLock )
            {
                // Removing the thread frees a slot so the count can drop below m_MaxThreads. The
                // pulse wakes both GetWorkerThread and a Dispose that is waiting for all threads
                // to exit.
                m_CreatedThreads.Remove( thread );
                Monitor.PulseAll( m_WorkerThreadLock );
            }
        }

        private WorkerThread GetWorkerThread()
        {
            WorkerThread thread = null;
            lock( m_WorkerThreadLock )
            {
                // A new thread is created only while fewer than m_MaxThreads exist. Otherwise the
                // manager blocks until a worker returns or exits.
                while( m_CreatedThreads.Count == m_MaxThreads && m_AvailableThreads.Count == 0 && !IsDisposed && !m_IsDisposing )
                {
                    Monitor.Wait( m_WorkerThreadLock );
                }
                CheckDisposed();
                if( m_IsDisposing ) throw new ObjectDisposedException( GetType().Name );

                if( m_AvailableThreads.Count == 0 )
                {
                    thread = new WorkerThread( this );
                    thread.Exit += WorkerThreadExitHandler;
                    m_CreatedThreads.Add( thread );
                }
                else
                {
                    thread = m_AvailableThreads.Dequeue();
                }
            }
            return thread;
        }

        private void ReturnWorkerThread( WorkerThread thread )
        {
            lock( m_WorkerThreadLock )
            {
                // After disposal the available queue is cleared and must stay empty, so returning
                // threads are dropped instead of being re-queued.
                if( !IsDisposed )
                {
                    m_AvailableThreads.Enqueue( thread );
                    Monitor.PulseAll( m_WorkerThreadLock );
                }
            }
        }

        private void RunManager()
        {
            try
            {
                while( !IsDisposed )
                {
                    // A worker is reserved before an item is dequeued. While all workers are busy,
                    // items stay in the queue, where CancelPendingTasks can still reach them.
                    WorkerThread thread = GetWorkerThread();
                    WorkItem work = DequeueWorkItem();
                    // DoWork throws if the worker still holds work. The worker clears its slot
                    // before running and only returns to the queue afterwards, so a reused thread
                    // always has an empty slot.
                    thread.DoWork( work );
                }
            }
            catch( ObjectDisposedException )
            {
                // If the pool is disposed while
                // waiting for a worker thread, the CheckDisposed()
                // logic above will bubble this up. We don't care,
                // so we'll just swallow it.
            }
        }

        #endregion

        #region IDisposable & Finalizer Code

        /// <summary>
        /// Releases the ConfigurableThreadPool and, if <see cref="WaitForExitOnDispose"/> is set,
        /// blocks until unfinished threads complete.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (!IsDisposed)
                {
                    // The locks are taken in the order workers, then items. GetWorkerThread and
                    // DequeueWorkItem each take only one of them, so this order does not deadlock
                    // against the manager.
                    lock( m_WorkerThreadLock )
                    {
                        lock( m_WorkItemsLock )
                        {
                            m_IsDisposing = true;
                            foreach( WorkItem pending in m_WorkItems )
                            {
                                pending.Abandon();
                            }
                            m_WorkItems.Clear();
                            foreach( WorkerThread thread in m_CreatedThreads )
                            {
                                // This only flags each worker and wakes it. A worker that is
                                // mid-invocation finishes its current item first.
                                thread.Dispose();
                            }

                            // wait for all worker threads to die
                            m_AvailableThreads.Clear();
                            Monitor.PulseAll( m_WorkerThreadLock );
                            Monitor.PulseAll( m_WorkItemsLock );

                            // Monitor.Wait releases only m_WorkerThreadLock and keeps
                            // m_WorkItemsLock held. Each exiting worker takes the worker lock in
                            // WorkerThreadExitHandler, which lets this loop make progress. A
                            // worker blocked in user code keeps Dispose waiting, as the remarks
                            // warn.
                            if( m_WaitForExitOnDispose )
                            {
                                while( m_CreatedThreads.Count > 0 )
                                {
                                    Monitor.Wait( m_WorkerThreadLock );
                                }
                            }
                        }
                    }
                }
            }
            base.Dispose( disposing );
        }

        #endregion

        #region WorkerThread Class

        // Represents a worker thread that can be told to perform tasks.
        // This class doesn't do any basic
        // validation of the target or parameters passed into DoWork.
        // As such, someone using this class outside of the Thread Pool
        // code would probably be dismayed.
        private sealed class WorkerThread : IDisposable
        {
            #region Member Variables
            private ConfigurableThreadPool   m_Parent;
            private Thread                  m_Thread;
            private WorkItem                m_Work;
            private readonly object m_WorkLock = new object();
            private bool                    m_IsDisposed;
            #endregion

            #region Event
            // Fired before the worker thread exits.
            internal event EventHandler Exit;
            #endregion

            #region Constructors and Destructors
            // Constructs a default worker thread with a target so it can do something.
            internal WorkerThread( ConfigurableThreadPool parent )
            {
                m_Parent = parent;

                // create a worker thread that processes work items
                m_Thread = new Thread( RunWorker );
                // The settings are copied at creation. A later change to UseBackgroundThreads
                // would not affect threads that already exist.
                m_Thread.IsBackground = m_Parent.UseBackgroundThreads;
                m_Thread.Priority = m_Parent.ThreadPriority;
                m_Thread.Name = "ConfigurableThreadPool thread";
                m_Thread.Start();
            }
            #endregion

            #region Internal Properties
            internal ThreadPriority ThreadPriority
            {
                set { m_Thread.Priority = value; }
            }
            #endregion

            #region Methods
            // Internal method for telling the thread to do work.
            internal void DoWork( WorkItem work )
            {
                lock( m_WorkLock )
                {
                    // Each worker holds at most one item. A second item before the first is taken
                    // would break the one-item-per-worker pairing.
                    if( m_Work != null ) throw new InvalidOperationException();
                    if( m_IsDisposed )
                    {
                        work.Abandon();
                        return;
                    }
                    m_Work = work;
                    Monitor.PulseAll( m_WorkLock );
                }
            }

            private void OnExit()
            {
                EventHandler handler = Exit;
                if( handler != null ) handler( this, EventArgs.Empty );
            }

            private void RunWorker()
            {
                try
                {
                    while( !m_IsDisposed )
                    {
                        WorkItem work;
                        Delegate method;
                        PoolAsyncResult result;
                        lock( m_WorkLock )
                        {
                            // Disposal sets m_IsDisposed and then pulses, so this wait cannot miss
                            // the exit signal.
                            while( m_Work == null && !m_IsDisposed )
                                Monitor.Wait( m_WorkLock );

                            work = m_Work;
                            m_Work = null;
                        }
                        // we don't want to invoke on a disposed thread; its item is completed
                        // with an ObjectDisposedException instead
                        if( m_IsDisposed )
                        {
                            if( work != null ) work.Abandon();
                            break;
                        }

                        method = work.Method;
                        result = work.Result;
                        object value;

                        try
                        {
                            // Don't do the work if it was cancelled
                            if (work.IsCancelled)
                            {
                                // The cancelled case is wrapped in TargetInvocationException so it
                                // goes through the same catch path as a failure thrown by the
                                // delegate.
                                string strMessage = s_Resources.GetString("ERR_CANCELLED");
                                throw new TargetInvocationException(strMessage, new OperationCanceledException(strMessage));
                            }

                            // perform invocation on thread, and store the return value if there is any
                            value = method.GetType().GetMethod( @"Invoke" ).Invoke( method, work.Parameters );
                            if (result != null)
                            {
                                result.SetResult(value);
                                result.Complete();
                            }
                        }
                        catch( TargetInvocationException e )
                        {
                            Exception exception;

                            // cache the non-default exception
                            exception = e.InnerException;

                            // store it in the result
                            if (result != null)
                            {
                                // Exceptions are recorded on the result and also raised as an
                                // event. A BeginInvoke failure is therefore reported twice: once
                                // through EndInvoke and once through UnhandledException.
                                result.SetException(exception);
                                result.Complete();
                            }

                            // notify subscribers of the unhandled exception
                            m_Parent.OnUnhandledException(exception);
                        }
                        catch( Exception e )
                        {
                            if (result != null)
                            {
                                result.SetException(e);
                                result.Complete();
                            }

                            m_Parent.OnUnhandledException(e);
                        }

                        // perform callback on thread if there is one
                        AsyncCallback callback = work.Callback;
                        if (callback != null)
                        {
                            // The callback runs before the worker rejoins the pool. A callback
                            // that waits on another pool item can stall when all other threads are
                            // busy.
                            try
                            {
                                callback(result);
                            }
                            catch( Exception e )
                            {
                                m_Parent.OnUnhandledException(e);
                            }
                        }

                        // reclaim this worker thread back into the thread pool after it's done
                        m_Parent.ReturnWorkerThread( this );

                        // make sure resources are cleaned up as best we can for this particular thread
                        work = null;
                        method = null;
                        callback = null;
                    }
                }
                finally
                {
                    // OnExit always runs, even when an exception escapes, so the pool can remove
                    // this thread from m_CreatedThreads and keep its count accurate.
                    OnExit();
                }
            }

            public override bool Equals( object obj )
            {
                // verify obj is of type WorkerThread
                WorkerThread other = obj as WorkerThread;
                if( other == null ) return false;

                // return whether this WorkerThread is equal to obj if it's a WorkerThread
                return m_Thread == other.m_Thread;
            }

            public override int GetHashCode()
            {
                return m_Thread.GetHashCode();
            }

            #endregion

            #region IDisposable & Finalizer Code
            // Releases this thread's resources. If a thread is actively performing work, that work
            // will not be completed.
            public void Dispose()
            {
                // signal the worker thread so it can exit
                m_IsDisposed = true;
                lock( m_WorkLock )
                {
                    Monitor.PulseAll( m_WorkLock );
                }
            }
            #endregion
        }
        #endregion

        #region WorkItem Class

        // Collects work and parameters together for the worker thread
        private sealed class WorkItem
        {
            #region Member Variables

            private Delegate          m_Method;
            private object[]          m_Parms;
            private AsyncCallback     m_Callback;
            private PoolAsyncResult   m_Result;
            private bool m_IsCancelled;
            #endregion

            #region Constructors and Destructors

            internal WorkItem( Delegate method, object[] parms, AsyncCallback callback, PoolAsyncResult result )
            {
                m_Method      = method;
                m_Parms       = parms;
                m_Callback    = callback;
                m_Result      = result;
            }
            #endregion

            #region Internal Properties

            internal Delegate Method
            {
                get { return m_Method; }
            }

            internal object[] Parameters
            {
                get { return m_Parms; }
            }

            internal AsyncCallback Callback
            {
                get { return m_Callback; }
            }

            internal PoolAsyncResult Result
            {
                get { return m_Result; }
            }

            internal bool IsCancelled
            {
                get { return m_IsCancelled; }
                set { m_IsCancelled = value; }
            }
            #endregion

            // Completes this item's result with an ObjectDisposedException when the pool will not run it
            internal void Abandon()
            {
                if( m_Result != null )
                {
                    m_Result.SetException( new ObjectDisposedException( "ConfigurableThreadPool" ) );
                    m_Result.Complete();
                }
            }
        }
        #endregion

        #region PoolAsyncResult Class

        // Implementation of the IAsyncResult desgin pattern which will
        // be returned from thread pool BeginInvoke methods
        private sealed class PoolAsyncResult : IDisposable, IAsyncResult
        {
            #region Member Variables

            private PoolWaitHandle m_WaitHandle = new PoolWaitHandle();
            private readonly object m_ResultLock = new object();
            private bool              m_IsCompleted;
            private bool              m_IsResultSet;
            private object            m_Result;
            private Exception         m_Exception;
            #endregion

            #region Methods

            internal void Complete()
            {
                // This is the completion flag plus the wait-handle signal. Result data is recorded
                // separately under m_ResultLock, and EndInvoke waits on that, not on this handle.
                m_IsCompleted = true;
                m_WaitHandle.Signal();
            }

            /// <summary>
            /// Whether this object has completed its operation.
            /// </summary>
            public bool IsCompleted
            {
                get { return m_IsCompleted; }
            }

            /// <summary>
            ///  This object is a PoolWaitHandle which encapsulates some
            ///  logic for the Wait() method to know when the wait is completed.
            /// </summary>
            public WaitHandle AsyncWaitHandle
            {
                get { return m_WaitHandle; }
            }

            /// <summary>
            /// We don't support user state
            /// </summary>
            public object AsyncState
            {
                get { return null; }
            }

            ///<summary>
            /// We never complete synchronously; we're always another thread.
            ///</summary>
            public bool CompletedSynchronously
            {
                get { return false; }
            }

            /// <summary>
            ///  Sets the result for this asynchronous call.
            /// </summary>
            internal void SetResult( object result )
            {
                // The outcome is set once. A second call to SetResult or SetException throws.
                if( m_IsResultSet ) throw new InvalidOperationException();

                // The value is written before the flag is set under the lock. A reader that sees
                // the flag also sees the value.
                m_Result = result;
                lock( m_ResultLock )
                {
                    m_IsResultSet = true;
                    Monitor.PulseAll( m_ResultLock );
                }
            }

            /// <summary>
            /// Retrieves the result for this asynchronous call, which must be by the thread pool upon completion.
            /// </summary>
            internal object GetResult()
            {
                lock( m_ResultLock )
                {
                    while( !m_IsResultSet )
                        Monitor.Wait( m_ResultLock );
                }

                return m_Result;
            }

            ///<summary>
            /// Sets an <see cref="Exception"/> for this call, which indicates that some error has occured processing this
            /// item in the thread pool.
            ///</summary>
            internal void SetException( Exception exception )
            {
                if( m_IsResultSet ) throw new InvalidOperationException();

                m_Exception = exception;
                lock( m_ResultLock )
                {
                    m_IsResultSet = true;
                    Monitor.PulseAll( m_ResultLock );
                }
            }

            /// <summary>
            /// Retrieves an <see cref="Exception"/> for this call, if any.  Will return null if one was not sent.
            /// </summary>
            internal Exception GetException()
            {
                lock( m_ResultLock )
                {
                    while( !m_IsResultSet )
                        Monitor.Wait( m_ResultLock );
                }

                return m_Exception;
            }

            /// <summary>
            /// Cleans up any reference to the allocated wait handle made for the Wait methods.
            /// </summary>
            public void Dispose()
            {
                if( m_WaitHandle != null ) m_WaitHandle.Close();
            }
            #endregion
        }
        #endregion

        #region PoolWaitHandle Class

        /// <summary>
        ///  PoolWaitHandle is a WaitHandle that encapsulates some semantics
        /// necessary to provide a WaitOne method for the IAsyncResult returning
        /// methods of this class.  WaitForAll semantics is not required because
        /// each IAsyncResult has its own PoolWaitHandle and Wait* calls will
        /// only wait on their own handles.
        /// </summary>
        private sealed class PoolWaitHandle : WaitHandle
        {
            #region Member Variables

            private readonly object m_Lock = new object();
            private bool m_Signalled;
            private int  m_WaitingCount;
            #endregion

            #region Methods

            internal void Signal()
            {
                lock( m_Lock )
                {
                    // The signal is remembered, so a WaitOne that starts after Complete returns
                    // at once.
                    m_Signalled = true;
                    if( m_WaitingCount > 0 )
                    {
                        Monitor.PulseAll( m_Lock );
                    }
                }
            }

            public override bool WaitOne( int millisecondsTimeout, bool exitContext )
            {
                bool    timedOut     = false;
                // A negative timeout means an unbounded wait here. This includes
                // Timeout.Infinite and WaitOne(), which passes Timeout.Infinite.
                bool    hasTimeout   = millisecondsTimeout >= 0;
                long    firstTime    = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                long    currentTime;
                int     elapsedTime;
                int     remainingTime = millisecondsTimeout;

                lock( m_Lock )
                {
                    m_WaitingCount++;
                    try
                    {
                        while( !m_Signalled && !timedOut )
                        {
                            // wait only the portion of time that it was allocated
                            if( hasTimeout )
                            {
                                Monitor.Wait( m_Lock, remainingTime );
                                if( !m_Signalled )
                                {
                                    currentTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                                    // The elapsed time is measured from the first call and taken
                                    // from the full timeout each round.
                                    elapsedTime = (int)( currentTime - firstTime );
                                    if( elapsedTime >= millisecondsTimeout )
                                    {
                                        timedOut = true;
                                    }
                                    else
                                    {
                                        remainingTime = millisecondsTimeout - elapsedTime;
                                    }
                                }
                            }
                            else
                            {
                                Monitor.Wait( m_Lock );
                            }
                        }
                    }
                    finally
                    {
                        // the signal stays set once the work item has completed
                        --m_WaitingCount;
                    }
                }

                return !timedOut;
            }

            public override bool WaitOne( TimeSpan timeout, bool exitContext )
            {
                // Fractional milliseconds are truncated. A timeout under 1 ms becomes 0, which
                // checks the signal without waiting.
                return WaitOne( (int)timeout.TotalMilliseconds, exitContext );
            }

            public override bool WaitOne()
            {
                return WaitOne( Timeout.Infinite, false );
            }
            #endregion
        }
        #endregion
    }
}
