using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Threading;
using System.Diagnostics;
using System.Resources;
using System.Reflection;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	///		<para>Configurable thread pool</para>
	///		<para>This class provides a replacement for .NET's built in <see cref="System.Threading.ThreadPool"/> that
	///		creates up to a configurable number of persistent threads on demand, and uses those threads to complete all the
	///		asynchronous calls made on the pool. The .NET base class library contains a threadpool that can be used
	///		quite efficiently but the calls made to that threadpool percolate back to the CLR and are difficult to
	///		debug. This threadpool, as implemented by this class, remains completely within managed code and allows
	///		debugging of threaded asynchronous methods.</para>
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand,
		PublicKey = "0x0024000004800000940000000602000000240000525341310004000001000100" +
		"8FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211" +
		"AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F068" +
		"7744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A56" +
		"96D108734386CE04AD9")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ConfigurableThreadPool : IDisposable
	{
		/// <summary>Constructs a configurable thread pool with 4 threads</summary>
		/// <seealso cref="ConfigurableThreadPool(Int32)"/>
		public ConfigurableThreadPool() : this(Math.Abs(NumberOfThreadsInPool))
		{
		}

		/// <summary>Constructs a configurable thread pool with the specified number of threads</summary>
		/// <param name="maxThreads">The maximum number of persistent treads to create in the pool</param>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="maxThreads"/> is less than 1</exception>
		/// <seealso cref="ConfigurableThreadPool(Int32, ThreadPriority)"/>
		/// <seealso cref="ConfigurableThreadPool(Int32, Boolean)"/>
		/// <seealso cref="ConfigurableThreadPool(Int32, ThreadPriority, Boolean, String, String)"/>
		public ConfigurableThreadPool(int maxThreads) : this(maxThreads, ThreadPriority.Lowest)
		{
		}

		/// <summary>
		///		Constructs a configurable thread pool with the specified number of threads and
		///		<see cref="ThreadPriority">thread priority</see>
		/// </summary>
		/// <param name="maxThreads">The maximum number of persistent treads to create in the pool</param>
		/// <param name="defaultPriority">The <see cref="ThreadPriority">base priority</see> of the new threads</param>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="maxThreads"/> is less than 1</exception>
		/// <seealso cref="ConfigurableThreadPool(Int32)"/>
		/// <seealso cref="ConfigurableThreadPool(Int32, ThreadPriority, Boolean, String, String)"/>
		public ConfigurableThreadPool(int maxThreads, ThreadPriority defaultPriority)
			: this(maxThreads, defaultPriority, false, null, null) { }

		/// <summary>Constructs a configurable thread pool with the specified number of persistent threads</summary>
		/// <param name="maxThreads">The maximum number of persistent treads to create in the pool</param>
		/// <param name="useBackgroundThreads">
		///		Flags this threadpool to create background threads, which don't block the application from exiting
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="maxThreads"/> is less than 1</exception>
		/// <seealso cref="ConfigurableThreadPool(Int32)"/>
		/// <seealso cref="ConfigurableThreadPool(Int32, ThreadPriority, Boolean, String, String)"/>
		public ConfigurableThreadPool(int maxThreads, bool useBackgroundThreads)
			: this(maxThreads, ThreadPriority.Lowest, useBackgroundThreads, null, null) { }

		/// <summary>Constructs a configurable thread pool with the specified number of persistent threads</summary>
		/// <param name="maxThreads">The maximum number of persistent treads to create in the pool</param>
		/// <param name="defaultPriority">The <see cref="ThreadPriority">base priority</see> of the new threads</param>
		/// <param name="useBackgroundThreads">
		///		Flags this threadpool to create background threads, which don't block the application from exiting
		/// </param>
		/// <param name="managementThreadName">
		///		Identification string of the management thread. If <paramref name="managementThreadName"/> is null,
		///		this parameter will be ignored.
		/// </param>
		/// <param name="workerThreadName">
		///		Identification string of the worker threads. If <paramref name="workerThreadName"/> is null,
		///		this parameter will be ignored.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">If <paramref name="maxThreads"/> is less than 1</exception>
		/// <seealso cref="ConfigurableThreadPool(Int32)"/>
		/// <seealso cref="ConfigurableThreadPool(Int32, ThreadPriority, Boolean, String, String)"/>
		public ConfigurableThreadPool(int maxThreads, ThreadPriority defaultPriority,
			bool useBackgroundThreads, string managementThreadName, string workerThreadName)
		{
			// The thread names are applied before maxThreads is checked, so a null name keeps the
			// field's default and never replaces it with null.
			if (managementThreadName != null)
				m_ManagementThreadName = managementThreadName;
			if (workerThreadName != null)
				m_WorkerThreadName = workerThreadName;

			// The check comes before any list or thread is created, so a rejected count leaves no
			// management thread running.
			if (maxThreads < 1)
				throw new ArgumentOutOfRangeException("maxThreads", maxThreads, s_Resources.GetString(ERR_MAXTHREADS));

			// Setup threadpool data
			m_MaxThreads = maxThreads;
			m_Priority = defaultPriority;
			m_UseBackgroundThreads = useBackgroundThreads;
			m_CreatedThreads = new ArrayList();
			m_WorkItems = new LinkedList<WorkItem>();
			m_AvailableThreads = new Queue();

			// The management thread starts in the constructor, so the pool is ready to take work
			// as soon as construction returns. Worker threads are not created here;
			// GetWorkerThread creates them one at a time, only when work arrives and no idle
			// thread exists.
			m_ManagerThread = new Thread(RunManager);
			m_ManagerThread.Name = m_ManagementThreadName;
			m_ManagerThread.IsBackground = m_UseBackgroundThreads;
			m_ManagerThread.Priority = m_Priority;

			// Start management thread
			m_ManagerThread.Start();
		}

		/// <summary>
		/// With a subscriber, the worker's exception is reported through the event and the worker
		/// goes on to its next item. Without one, the WorkerExecutionException is thrown on the
		/// worker thread itself. It leaves RunWorker, whose finally block raises Exit, so the pool
		/// drops that thread from m_CreatedThreads.
		/// </summary>
		private void OnUnhandledException(Exception unhandled)
		{
			// The handler list is captured in a local, so a subscriber that detaches between the
			// check and the call cannot cause a NullReferenceException.
			UnhandledExceptionEventHandler handler = UnhandledException;
			if (handler != null)
				handler(this, new UnhandledExceptionEventArgs(unhandled, false));
			else
				throw new WorkerExecutionException(unhandled.Message, unhandled);
		}

		/// <summary>The <see cref="UnhandledException"/> event occurs when a worker thread throws an unhandled exception</summary>
		/// <seealso cref="OnUnhandledException"/>
		public event UnhandledExceptionEventHandler UnhandledException;

		/// <summary>Maximum number of threads in the thread pool</summary>
		/// <value>An integer containing the maximum number of threads, both busy ones and idle ones</value>
		/// <seealso cref="CurrentThreadCount"/>
		public int MaxThreadCount { get { return m_MaxThreads; } }

		/// <summary>Current number of threads in the pool</summary>
		/// <value>
		///		An integer containing the number of currently created threads.
		/// </value>
		public int CurrentThreadCount { get { lock (m_WorkerThreadLock) { return m_CreatedThreads.Count; } } }

		/// <summary>Number of threads busy in the pool</summary>
		/// <value>
		///		An integer containing the number of existing threads currently executing work items
		/// </value>
		/// <seealso cref="AvailableThreadCount"/>
		public int BusyThreadCount { get { lock (m_WorkerThreadLock) { return m_CreatedThreads.Count - m_AvailableThreads.Count; } } }

		/// <summary>Current number of free threads in the pool</summary>
		/// <value>
		///		An integer containing the number of currently created threads that are NOT executing a work item;
		///		this is effectively the current number of threads minus the number of threads currently executing work items.
		///		These threads will probably pick up queued work items before the manager creates a new thread, although that
		///		is not guaranteed.
		///	</value>
		/// <seealso cref="BusyThreadCount"/>
		public int AvailableThreadCount { get { lock (m_WorkerThreadLock) { return m_AvailableThreads.Count; } } }

		/// <summary>The number of work items waiting to be completed</summary>
		/// <value>
		///		A non-negative integer containing the number of quierd work items. If no work is pending, this will be zero.
		/// </value>
		public int PendingItemCount
		{
			// The count includes only items the manager has not yet handed to a worker. An item a
			// worker is running is counted by BusyThreadCount instead.
			get
			{
				lock (m_WorkItemsLock)
				{
					return m_WorkItems.Count;
				}
			}
		}

		/// <summary>Returns if the threadpool is busy working on tasks or if there is nothing to do</summary>
		/// <value>True if <see cref="BusyThreadCount"/> is greater than zero or if <see cref="PendingItemCount"/> is greater than zero</value>
		public bool IsBusy { get { return BusyThreadCount > 0 || PendingItemCount > 0; } }

		/// <summary>Gets or sets the <see cref="ThreadPriority"/> setting of this threadpool</summary>
		/// <value>
		///		Setting this value sets the <see cref="ThreadPriority"/> setting for this threadpool so that all new
		///		threads have this <see cref="ThreadPriority"/> value and all existing threads have their priority
		///		updated to be <paramref name="value"/>.
		/// </value>
		public ThreadPriority ThreadPriority
		{
			get { return m_Priority; }
			set
			{
				// The lock keeps the thread list from changing while each existing worker is
				// updated. The manager thread also takes the new priority, not just the workers.
				lock (m_WorkerThreadLock)
				{
					m_Priority = value;
					m_ManagerThread.Priority = value;
					for (int i = 0, cnt = m_CreatedThreads.Count; i < cnt; i++)
						(m_CreatedThreads[i] as WorkerThread).ThreadPriority = m_Priority;
				}
			}
		}

		/// <summary>Gets whether the threadpool has created <see cref="Thread.IsBackground">background threads</see></summary>
		/// <value>True if this threadpool has <see cref="Thread.IsBackground">background threads</see> instead of foreground</value>
		public bool UseBackgroundThreads { get { return m_UseBackgroundThreads; } }

		/// <summary>
		///		Gets or sets if this threadpool should wait for all its managed threads to exit or do so asynchronously
		///		when this threadpool is disposed
		/// </summary>
		/// <value>True if this threadpool should wait for all its threads to complete when <see cref="Dispose()"/> is called</value>
		public bool WaitForExitOnDispose
		{
			get { return m_WaitForExitOnDispose; }
			set { m_WaitForExitOnDispose = value; }
		}

		/// <summary>Gets or sets whether this threadpool should validate the delegates it is passed to asynchronously execute</summary>
		/// <value>
		///		True if this threadpool will validate all its delegates before trying to execute them. If this value
		///		is false, then an exception will be thrown when trying to execute the delegate instead.
		/// </value>
		/// <seealso cref="BeginInvoke(Delegate,Object[])"/>
		/// <seealso cref="BeginInvoke(Delegate,Object[],AsyncCallback)"/>
		public bool IsDelegateValidationEnabled
		{
			get { return m_IsDelegateValidationEnabled; }
			set { m_IsDelegateValidationEnabled = value; }
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, null, null, QueuePriority.Normal)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method)
		{
			// The one-argument and two-argument forms pass null parameters, which QueueWorkItem
			// replaces with the shared empty array.
			return BeginInvoke(method, null, null, QueuePriority.Normal);
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate with the specified parameters</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, parms, null, priority)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <param name="priority">The <see cref="QueuePriority">queue priority</see> of the work item.</param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, object[] parms, QueuePriority priority)
		{
			return BeginInvoke(method, parms, null, priority);
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate with the specified parameters</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, parms, null, QueuePriority.Normal)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, object[] parms)
		{
			return BeginInvoke(method, parms, null, QueuePriority.Normal);
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, null, callback, priority)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <param name="priority">The <see cref="QueuePriority">queue priority</see> of the work item.</param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, AsyncCallback callback, QueuePriority priority)
		{
			// An empty array here means validation only accepts delegates that take no parameters.
			return BeginInvoke(method, new object[] { }, callback, priority);
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, null, callback, QueuePriority.Normal)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, AsyncCallback callback)
		{
			return BeginInvoke(method, new object[] { }, callback, QueuePriority.Normal);
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate with the specified parameters</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, parms, callback, priority)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <param name="priority">The <see cref="QueuePriority">queue priority</see> of the work item.</param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, object[] parms, AsyncCallback callback, QueuePriority priority)
		{
			// Every BeginInvoke form creates a PoolAsyncResult, so EndInvoke and the callback
			// always get a non-null result for these calls.
			PoolAsyncResult result = new PoolAsyncResult();
			QueueWorkItem(method, parms, callback, result, priority);
			return result;
		}

		/// <summary>
		///		<para>Asynchronously invokes the specified method delegate with the specified parameters</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="BeginInvoke(Delegate, Object[], AsyncCallback, QueuePriority)">
		///				BeginInvoke(method, parms, callback, QueuePriority.Normal)
		///			</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <returns>
		///		An <see cref="IAsyncResult"/> instance that represents the result of the asynchronous method execution
		/// </returns>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public IAsyncResult BeginInvoke(Delegate method, object[] parms, AsyncCallback callback)
		{
			PoolAsyncResult result = new PoolAsyncResult();
			QueueWorkItem(method, parms, callback, result, QueuePriority.Normal);
			return result;
		}

		/// <summary>
		///		<para>Executes the specified method delegate</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="Invoke(Delegate, Object[], AsyncCallback)">Invoke(method, null, null)</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public void Invoke(Delegate method)
		{
			Invoke(method, new object[] { }, null);
		}

		/// <summary>
		///		<para>Executes the specified method delegate</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="Invoke(Delegate, Object[], AsyncCallback)">Invoke(method, null, callback)</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public void Invoke(Delegate method, AsyncCallback callback)
		{
			Invoke(method, new object[] { }, callback);
		}

		/// <summary>
		///		<para>Executes the specified method delegate with the given parameters</para>
		///		<para>
		///			Equivalent to calling 
		///			<see cref="Invoke(Delegate, Object[], AsyncCallback)">Invoke(method, parms, null)</see>
		///		</para>
		/// </summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public void Invoke(Delegate method, object[] parms)
		{
			Invoke(method, parms, null);
		}

		/// <summary>Executes the specified method delegate with the given parameters</summary>
		/// <param name="method">The <see cref="Delegate"/> containing a method to invoke</param>
		/// <param name="parms">A <see cref="Object"/> array containing parameters for the method invocation</param>
		/// <param name="callback">
		///		An <see cref="AsyncCallback"/> delegate to execute after the method execution finishes. The asynchronous
		///		result returned by the executed method is hand as a parameter to the delegate. Null indicates no further
		///		execution.
		/// </param>
		/// <exception cref="ArgumentNullException">If <paramref name="method"/> is null</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">If an exception is thrown while executing the <paramref name="method"/> delegate</exception>
		public void Invoke(Delegate method, object[] parms, AsyncCallback callback)
		{
			// Invoke passes a null result and High priority. The item goes to the front of the
			// queue, its callback receives null, and nothing is returned to wait on.
			QueueWorkItem(method, parms, callback, null, QueuePriority.High);
		}

		/// <summary>Waits for the specified asynchronous result to complete and returns the result of the asynchronous method</summary>
		/// <param name="result">An <see cref="IAsyncResult"/> instance representing the asynchronous method call</param>
		/// <returns>The return value of the asynchronous method represented by the <paramref name="result"/> instance</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="result"/> is null</exception>
		/// <exception cref="ArgumentException">If <paramref name="result"/> was not created by this threadpool</exception>
		/// <exception cref="ObjectDisposedException">If this threadpool's <see cref="Dispose()"/> method has been called previously</exception>
		/// <exception cref="WorkerExecutionException">
		///		If an exception is thrown while executing the method represented by the <paramref name="result"/> delegate
		/// </exception>
		/// <seealso cref="BeginInvoke(Delegate,Object[],QueuePriority)"/>
		/// <seealso cref="BeginInvoke(Delegate,Object[],AsyncCallback,QueuePriority)"/>
		public object EndInvoke(IAsyncResult result)
		{
			// The disposed check runs before the arguments are checked, so a disposed pool reports
			// ObjectDisposedException even when result is null.
			CheckNotDisposed();

			if (result == null)
				throw new ArgumentNullException("result");
			PoolAsyncResult poolResult = result as PoolAsyncResult;
			// Only results created by this pool type are accepted, because only they carry the
			// result and exception set by a worker.
			if (poolResult == null)
				throw new ArgumentException();

			// GetException blocks until the worker has stored either a value or an exception.
			// GetResult below therefore never waits a second time.
			Exception innerException = poolResult.GetException();
			// The worker's original exception is rethrown as-is, not wrapped. Its stack trace is
			// replaced by this throw site.
			if (innerException != null)
				throw innerException;

			return poolResult.GetResult();
		}

		// Adds a method into the work item queue on the threadpool
		// Throws exceptions if any of the parameters is null or if any other exception occurs
		private void QueueWorkItem(Delegate method, object[] parms, AsyncCallback callback,
			PoolAsyncResult result, QueuePriority priority)
		{
			// Disposal is checked before the delegate is validated, so work is never checked
			// against a pool that will not run it.
			CheckNotDisposed();

			if (method == null)
				throw new ArgumentNullException("method");
			// A shared empty array stands in for null, so validation and the reflective Invoke
			// call both see zero arguments.
			if (parms == null)
				parms = s_EmptyParms;
			// Validation runs on the caller's thread, so a bad argument list fails at queue time
			// rather than inside a worker.
			if (IsDelegateValidationEnabled)
				ValidateDelegate(method, parms);

			lock (m_WorkItemsLock)
			{
				WorkItem item = new WorkItem(method, parms, callback, result);
				// Only Normal goes to the back of the queue; every other value goes to the front.
				// Two High items queued one after the other run newest first: queuing A then B
				// leaves B ahead of A.
				switch (priority)
				{
					case QueuePriority.Normal:
						m_WorkItems.AddLast(item);
						break;
					default:
						m_WorkItems.AddFirst(item);
						break;
				}
				// This wakes the manager if it is blocked in DequeueWorkItem waiting for the list
				// to fill.
				Monitor.PulseAll(m_WorkItemsLock);
			}
		}

		private void ValidateDelegate(Delegate method, object[] parms)
		{
			// Collect method information
			Type type = method.GetType();
			// Every delegate type declares an Invoke method whose parameters match the target's
			// signature. Those parameters are what the supplied values are checked against.
			MethodInfo invoke = type.GetMethod("Invoke");
			if (null == invoke)
				throw new ArgumentException(string.Format(s_Resources.GetString(ERR_NOINVOKEMETHOD), type), "method");

			// Iterate over the Invoke method's parameters and the supplied parameters to a) make sure that there
			// is the same number of parameters and b) those parameters can be assigned to the method's parameters
			ParameterInfo[] args = invoke.GetParameters();
			// The count must match exactly, because the reflective call on the worker has no
			// optional or params handling.
			if (args.Length != parms.Length)
				throw new ArgumentException(
					string.Format(s_Resources.GetString(ERR_INVALIDPARMCOUNT), type, args.Length, parms.Length), "parms");
			for (int i = 0, size = args.Length; i < size; i++)
			{
				Type temp = args[i].ParameterType;
				// Null is allowed only for reference-type and Nullable<T> parameters. For example,
				// a null passed for a string or int? parameter is accepted, while a null passed
				// for an int parameter is rejected here.
				if (parms[i] == null)
				{
					if (temp.IsValueType && Nullable.GetUnderlyingType(temp) == null)
						throw new ArgumentException(
							string.Format(s_Resources.GetString(ERR_NULLVALUETYPE), args[i].Name, type), "parms");
					// else ok
				}
				else if (!temp.IsAssignableFrom(parms[i].GetType()))
					throw new ArgumentException(
						string.Format(s_Resources.GetString(ERR_CANNOTASSIGN), args[i].Name, type, temp, parms[i].GetType()), "parms");
			}
		}

		// Grabs an item off the top of the work queue. This must usually wait until something is available; probably
		// the manager thread is the only thread to call this method and threads in the worker pool will wait to
		// be given a work item by the manager thread instead of checking the work queue
		// 
		// Returns a WorkItem that was queued with BeginInvoke or Invoke if one is available or waits until one becomes
		//  available
		// Throws exceptions if any exception occurs in the work queue
		private WorkItem DequeueWorkItem()
		{
			lock (m_WorkItemsLock)
			{
				// The loop re-tests its condition after every wake, because PulseAll also wakes
				// this thread when the pool is disposed.
				while (m_WorkItems.Count == 0 && !m_Disposed)
				{
					Monitor.Wait(m_WorkItemsLock);
				}
				// After disposal, null is returned. Dispose has already completed any queued items
				// with an ObjectDisposedException.
				if (m_Disposed)
					return null;
				CheckNotDisposed();

				WorkItem ret = m_WorkItems.First.Value;
				m_WorkItems.RemoveFirst();
				return ret;
			}
		}

		/// <summary>
		/// Exit is raised from the worker's own thread as it finishes. Removing the thread here
		/// frees a slot, so GetWorkerThread can create a new one.
		/// </summary>
		private void WorkerThreadExitHandler(object sender, EventArgs args)
		{
			WorkerThread thread = sender as WorkerThread;
			if (thread == null)
				return;

			lock (m_WorkerThreadLock)
			{
				// Remove finds the entry through WorkerThread.Equals, which compares the
				// underlying Thread objects.
				m_CreatedThreads.Remove(thread);
				// The pulse wakes both the manager, if it is waiting for a free slot, and Dispose,
				// if it is waiting for the list to empty.
				Monitor.PulseAll(m_WorkerThreadLock);
			}
		}

		// Grabs a worker thread off the top of the thread queue. This must usually wait until a thread is available or
		// until one can be created.
		// 
		// Returns a WorkerThread instance that is available to work on WorkItems as they come along or waits until one
		//  becomes available (or one can be created)
		// Throws exceptions if any exception occurs while getting or creating the thread
		private WorkerThread GetWorkerThread()
		{
			WorkerThread result = null;
			lock (m_WorkerThreadLock)
			{
				// if this threadpool has no more threads available to use and has already reached its max thread count,
				// wait until a thread becomes available
				while (m_CreatedThreads.Count == m_MaxThreads && (m_AvailableThreads.Count == 0 && !m_Disposed))
				{
					Monitor.Wait(m_WorkerThreadLock);
				}
				// A disposal during the wait surfaces here as ObjectDisposedException. RunManager
				// catches that exception to end its loop.
				CheckNotDisposed();

				// already checked for maxthreads above; create new thread here if necessary
				if (m_AvailableThreads.Count == 0)
				{
					// The WorkerThread constructor starts the thread at once, so the new worker is
					// already waiting in RunWorker before DoWork hands it the item.
					result = new WorkerThread(this, m_WorkerThreadName);
					// The handler is attached before the thread joins the list. A worker that
					// exits is then always removed from the list.
					result.Exit += WorkerThreadExitHandler;
					m_CreatedThreads.Add(result);
				}
				else
					result = m_AvailableThreads.Dequeue() as WorkerThread;
			}
			return result;
		}

		// Returns the specified worker thread to the pool of available threads. The thread must be one obtained from
		// this threadpool
		private void ReturnWorkerThread(WorkerThread thread)
		{
			// This runs on the worker's own thread after it finishes an item and its callback.
			lock (m_WorkerThreadLock)
			{
				// After disposal, workers are not put back in the idle queue. The queue stays as
				// empty as Dispose left it.
				if (!m_Disposed)
				{
					m_AvailableThreads.Enqueue(thread);
					// The pulse wakes the manager if it is blocked in GetWorkerThread waiting for
					// an idle thread.
					Monitor.PulseAll(m_WorkerThreadLock);
				}
			}
		}

		// Main thread that manages the worker threads and work item queue. This thread will remain alive until
		// it hits an exception or this threadpool is disposed
		private void RunManager()
		{
			// The manager takes one item and then waits for a worker before taking the next. While
			// every worker is busy, new items stay in the queue, where High items can still move
			// ahead of Normal ones.
			try
			{
				while (!m_Disposed)
				{
					WorkItem item = DequeueWorkItem();
					// A null item means the pool was disposed, and the loop condition then ends
					// the manager.
					if (item != null)
					{
						WorkerThread worker;
						try { worker = GetWorkerThread(); }
						catch (ObjectDisposedException) { item.Abandon(); throw; }
						worker.DoWork(item);
					}
				}
			}
			catch (ObjectDisposedException) { }
		}

		private void CheckNotDisposed()
		{
			if (m_Disposed)
				throw new ObjectDisposedException("ConfigurableThreadPool");
		}

		// Disposes of all resources consumed by this threadpool, including the management and worker threads. This
		// method can safely be called repeatedly without affecting this object
		private void Dispose(bool disposing)
		{
			// Repeat calls return here, after the first one has set m_Disposed.
			if (!disposing || m_Disposed)
				return;

			// The worker-thread lock is taken before the work-items lock. Every other method holds
			// at most one of these locks at a time.
			lock (m_WorkerThreadLock)
			{
				lock (m_WorkItemsLock)
				{
					// The flag is set before the workers are disposed and the waiters are pulsed,
					// so every woken thread sees the pool as disposed when it re-checks its
					// condition.
					m_Disposed = true;
					foreach (WorkItem pending in m_WorkItems)
						pending.Abandon();
					m_WorkItems.Clear();
					foreach (object thread in m_CreatedThreads)
					{
						(thread as WorkerThread).Dispose();
					}
					// Clearing the idle queue together with the flag above stops the manager from
					// handing out a worker after disposal.
					m_AvailableThreads.Clear();
					Monitor.PulseAll(m_WorkerThreadLock);
					Monitor.PulseAll(m_WorkItemsLock);
					// This wait depends on each exiting worker raising Exit.
					// WorkerThreadExitHandler then removes the worker from the list and pulses.
					if (m_WaitForExitOnDispose)
						while (m_CreatedThreads.Count > 0)
							Monitor.Wait(m_WorkerThreadLock);
				}
			}
		}

		/// <summary>Disposes of this threadpool</summary>
		public void Dispose() { Dispose(true); }

		/// <summary>
		/// The default constructor takes the absolute value of this constant, giving a pool of 4
		/// threads.
		/// </summary>
		private const int NumberOfThreadsInPool = 4;
		private const string ERR_MAXTHREADS = "ERR_MAXTHREADS";
		private const string ERR_NOINVOKEMETHOD = "ERR_NOINVOKEMETHOD";
		private const string ERR_INVALIDPARMCOUNT = "ERR_INVALIDPARMCOUNT";
		private const string ERR_NULLVALUETYPE = "ERR_NULLVALUETYPE";
		private const string ERR_CANNOTASSIGN = "ERR_CANNOTASSIGN";

		private readonly int m_MaxThreads;
		private ThreadPriority m_Priority;
		private readonly bool m_UseBackgroundThreads;
		private readonly IList m_CreatedThreads;
		private readonly LinkedList<WorkItem> m_WorkItems;
		private readonly Queue m_AvailableThreads;
		/// <summary>
		/// There are two separate locks, so queuing work does not contend with thread bookkeeping.
		/// m_WorkItemsLock guards m_WorkItems, and m_WorkerThreadLock guards m_CreatedThreads and
		/// m_AvailableThreads.
		/// </summary>
		private readonly object m_WorkItemsLock = new object();
		private readonly object m_WorkerThreadLock = new object();
		private readonly Thread m_ManagerThread;

		private bool m_IsDelegateValidationEnabled = true;
		private bool m_WaitForExitOnDispose = false;
		private readonly string m_ManagementThreadName = "ConfigurableThreadPool management thread";
		private readonly string m_WorkerThreadName = "ConfigurableThreadPool worker thread";
		private bool m_Disposed;

		private static readonly ResourceManager s_Resources = new ResourceManager(typeof(ConfigurableThreadPool));
		private static readonly object[] s_EmptyParms = new object[] { };

		// Wraps a single call to a Delegate so that it can be executed in another thread
		private class WorkerThread : IDisposable
		{
			// Constructs a worker thread that can complete work items
			// Throws exceptions if the thread cannot be started for some reason
			internal WorkerThread(ConfigurableThreadPool parent, string name)
			{
				// The new thread copies the pool's background flag and current priority when it is
				// created. Later priority changes reach it through the ThreadPriority setter.
				m_Parent = parent;
				m_Thread = new Thread(RunWorker);
				m_Thread.IsBackground = m_Parent.UseBackgroundThreads;
				m_Thread.Priority = m_Parent.ThreadPriority;
				m_Thread.Name = name;
				m_Thread.Start();
			}

			// Sets the priority of this worker thread
			internal ThreadPriority ThreadPriority { set { m_Thread.Priority = value; } }

			/// <summary>
			/// Setting the flag alone does not wake a worker blocked in Monitor.Wait, so a pulse
			/// follows. A worker that is running an item sees the flag only after that item and its
			/// callback finish.
			/// </summary>
			public void Dispose() { m_IsDisposed = true; lock (m_WorkLock) Monitor.PulseAll(m_WorkLock); }

			/// <summary>
			/// Equality follows the underlying Thread, which is what the list's Remove relies on in
			/// WorkerThreadExitHandler.
			/// </summary>
			public override bool Equals(object obj)
			{
				WorkerThread thread = obj as WorkerThread;
				if (thread == null)
					return false;
				return m_Thread == thread.m_Thread;
			}

			public override int GetHashCode() { return m_Thread.GetHashCode(); }

			internal event EventHandler Exit;

			// Gives this worker thread a new work item and alerts it to the change
			// Throws an exception if this worker thread already has a work item
			internal void DoWork(WorkItem work)
			{
				lock (m_WorkLock)
				{
					// The manager hands over work only to a thread that was newly created or
					// returned as idle. A second item arriving before the worker has taken the
					// first is therefore treated as an error.
					if (m_Work != null)
						throw new InvalidOperationException();

					if (m_IsDisposed)
					{
						work.Abandon();
						return;
					}
					m_Work = work;
					Monitor.PulseAll(m_WorkLock);
				}
			}

			private void OnExit()
			{
				if (Exit != null)
					Exit(this, EventArgs.Empty);
			}

			// This is the method that represents the main loop of this class's work thread. This thread will sit around
			// and wait for work to be available before actually doing anything. When a work item is available, this thread
			// will 'manually' invoke the method delegate in the WorkItem instance it is given and return the result to the
			// main thread using the PoolAsyncResult contained in the WorkItem instance it is given
			private void RunWorker()
			{
				try
				{
					while (!m_IsDisposed)
					{
						WorkItem currentWork;
						// The item is taken and the slot cleared under the lock, so DoWork can
						// accept the next item as soon as this one has been claimed.
						lock (m_WorkLock)
						{
							while (m_Work == null && !m_IsDisposed)
							{
								Monitor.Wait(m_WorkLock);
							}
							currentWork = m_Work;
							m_Work = null;
						}
						// A disposal seen after waking wins over a pending item. That item is then
						// not run, but completed with an ObjectDisposedException.
						if (m_IsDisposed)
						{
							if (currentWork != null)
								currentWork.Abandon();
							return;
						}

						// Invoke method on delegate
						object result = null;
						Delegate method = currentWork.Method;
						PoolAsyncResult asynchResult = currentWork.Result;
						try
						{
							// A call through reflection wraps any exception thrown by the target
							// in TargetInvocationException, which is unwrapped below. Other
							// exceptions from this call, such as an argument mismatch when
							// validation is off, are recorded as they are.
							result = method.GetType().GetMethod("Invoke").Invoke(method, currentWork.Parameters);
							if (asynchResult != null)
							{
								// The value is stored before Complete runs, so anyone woken by the
								// wait handle finds the value already available.
								asynchResult.SetResult(result);
								asynchResult.Complete();
							}
						}
						catch (TargetInvocationException ex)
						{
							Exception innerException = ex.InnerException;
							if (asynchResult != null)
							{
								// The exception is recorded for EndInvoke before the pool is told
								// about it. Without an event subscriber, the call on the next line
								// throws and ends this worker.
								asynchResult.SetException(innerException);
								asynchResult.Complete();
							}
							m_Parent.OnUnhandledException(innerException);
						}
						catch (Exception ex)
						{
							if (asynchResult != null)
							{
								asynchResult.SetException(ex);
								asynchResult.Complete();
							}
							m_Parent.OnUnhandledException(ex);
						}
						// The callback runs after the result is set but before the worker is
						// returned to the pool. A slow callback therefore keeps this worker busy.
						AsyncCallback callback = currentWork.Callback;
						if (callback != null)
						{
							try
							{
								callback(asynchResult);
							}
							catch (Exception ex)
							{
								m_Parent.OnUnhandledException(ex);
							}
						}

						m_Parent.ReturnWorkerThread(this);
					}
				}
				finally
				{
					// Exit is raised however the loop ends: by disposal, by a normal return, or by
					// an exception escaping the loop.
					OnExit();
				}
			}

			private bool m_IsDisposed;
			private readonly ConfigurableThreadPool m_Parent;
			private readonly Thread m_Thread;
			private WorkItem m_Work;
			private readonly object m_WorkLock = new object();
		}

		private class WorkItem
		{
			// Creates a work item from the specified delegate and callback handler
			internal WorkItem(Delegate method, object[] parms, AsyncCallback callback, PoolAsyncResult result)
			{
				m_Method = method;
				m_Parms = parms;
				m_Callback = callback;
				m_Result = result;
			}

			internal Delegate Method { get { return m_Method; } }
			internal object[] Parameters { get { return m_Parms; } }
			internal AsyncCallback Callback { get { return m_Callback; } }
			internal PoolAsyncResult Result { get { return m_Result; } }

			// Completes this item's result with an ObjectDisposedException when the pool will not run it
			internal void Abandon()
			{
				if (m_Result != null)
				{
					m_Result.SetException(new ObjectDisposedException("ConfigurableThreadPool"));
					m_Result.Complete();
				}
			}

			private readonly AsyncCallback m_Callback;
			private readonly Delegate m_Method;
			private readonly object[] m_Parms;
			private readonly PoolAsyncResult m_Result;
		}

		// Represents the result of an asynchronous operation in this threadpool
		private class PoolAsyncResult : IAsyncResult
		{
			public bool IsCompleted { get { return m_IsCompleted; } }
			public WaitHandle AsyncWaitHandle { get { return m_WaitHandle; } }
			public object AsyncState { get { return null; } }
			public bool CompletedSynchronously { get { return false; } }

			/// <summary>
			/// Complete comes after SetResult or SetException, so IsCompleted is true only once the
			/// outcome can be read without blocking.
			/// </summary>
			internal void Complete() { m_IsCompleted = true; m_WaitHandle.Signal(); }

			internal void SetResult(object result) // callback thread
			{
				// Each result may be set once. A second SetResult or SetException on the same
				// object throws.
				if (m_IsResultSet)
					throw new InvalidOperationException();

				// The value is written before the flag is set under the lock. A reader that sees
				// the flag set also sees the value.
				m_Result = result;
				lock (m_ResultLock)
				{
					m_IsResultSet = true;
					Monitor.PulseAll(m_ResultLock);
				}
			}

			internal object GetResult() // user thread
			{
				lock (m_ResultLock)
				{
					// This blocks until a worker sets a value or an exception. For an item dropped
					// at disposal, an ObjectDisposedException is set.
					while (!m_IsResultSet)
						Monitor.Wait(m_ResultLock);
				}
				return m_Result;
			}

			internal void SetException(Exception exception) // callback thread
			{
				if (m_IsResultSet)
					throw new InvalidOperationException();

				m_Exception = exception;
				lock (m_ResultLock)
				{
					m_IsResultSet = true;
					Monitor.PulseAll(m_ResultLock);
				}
			}

			internal Exception GetException() // user thread
			{
				lock (m_ResultLock)
				{
					while (!m_IsResultSet)
						Monitor.Wait(m_ResultLock);
				}
				return m_Exception;
			}

			private bool m_IsCompleted;
			private bool m_IsResultSet;
			private object m_Result;
			private Exception m_Exception;
			private readonly object m_ResultLock = new object();
			private readonly PoolWaitHandle m_WaitHandle = new PoolWaitHandle(); // make a new WaitHandle per Result (optional)
		}

		// Provides a 'local' implementation of WaitHandle. This is used to wait for an asynchronous operation to complete.
		private class PoolWaitHandle : WaitHandle
		{
			public override bool WaitOne(int millisecondsTimeout, bool exitContext)
			{
				bool timedOut = false;
				// A negative timeout means waiting with no time limit. The parameterless
				// WaitOne passes Timeout.Infinite and so waits until signalled.
				bool useTimeout = millisecondsTimeout >= 0;
				// Time is measured in milliseconds from the wall clock, taken once before the
				// wait.
				long startTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
				int originalTimeout = millisecondsTimeout;
				lock (m_Lock)
				{
					m_WaitingCount++;
					try
					{
						// wait until signalled or until the timeout completes
						while (!m_Signalled && !timedOut)
						{
							if (useTimeout)
							{
								// need to block for only a certain amount of time
								Monitor.Wait(m_Lock, millisecondsTimeout);
								if (!m_Signalled)
								{
									// check to see if timed out
									int delta = (int)((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - startTime);
									if (delta >= originalTimeout)
										timedOut = true;
									else
										millisecondsTimeout = originalTimeout - delta;
								}
							}
							else
							{
								// no timeout value, block until notified to stop
								Monitor.Wait(m_Lock);
							}
						}
					}
					finally
					{
						// the signal stays set once the work item has completed
						m_WaitingCount--;
					}
				}
				return !timedOut;
			}

			public override bool WaitOne(TimeSpan timeout, bool exitContext) { return WaitOne((int)timeout.TotalMilliseconds, exitContext); }
			public override bool WaitOne() { return WaitOne(Timeout.Infinite, false); }
			/// <summary>
			/// The signal is remembered, so a thread that starts waiting after Signal has run
			/// returns at once.
			/// </summary>
			internal void Signal() { lock (m_Lock) { m_Signalled = true; if (m_WaitingCount > 0) { Monitor.PulseAll(m_Lock); } } }

			private bool m_Signalled;
			private int m_WaitingCount;
			private readonly object m_Lock = new object();
		}

		/// <summary>Base class for all exceptions thrown by a <see cref="ConfigurableThreadPool"/> instance</summary>
		public class ConfigurableThreadPoolException : ApplicationException
		{
			/// <summary>Constructs a <see cref="ConfigurableThreadPoolException"/> with no error message and no inner exception</summary>
			public ConfigurableThreadPoolException() : base() { }

			/// <summary>Constructs a <see cref="ConfigurableThreadPoolException"/> with the given error message and no inner exception</summary>
			/// <param name="message">The error message for this exception</param>
			public ConfigurableThreadPoolException(string message) : base(message) { }

			/// <summary>
			///		Constructs a <see cref="ConfigurableThreadPoolException"/> with the given error message and inner exception
			/// </summary>
			/// <param name="message">The error message for this exception</param>
			/// <param name="ex">The exception that caused this exception</param>
			public ConfigurableThreadPoolException(string message, Exception ex) : base(message, ex) { }
		}

		/// <summary>Exception that is thrown when an exception was thrown while executing a client's method delegate</summary>
		public class WorkerExecutionException : ConfigurableThreadPoolException
		{
			/// <summary>
			///		Constructs a <see cref="WorkerExecutionException"/> with no error message and no inner exception
			/// </summary>
			public WorkerExecutionException() : base() { }

			/// <summary>
			///		Constructs a <see cref="WorkerExecutionException"/> with the given error message and no inner exception
			/// </summary>
			/// <param name="message">The error message for this exception</param>
			public WorkerExecutionException(string message) : base(message) { }

			/// <summary>
			///		Constructs a <see cref="WorkerExecutionException"/> with the given error message and inner exception
			/// </summary>
			/// <param name="message">The error message for this exception</param>
			/// <param name="ex">The exception that caused this exception</param>
			public WorkerExecutionException(string message, Exception ex) : base(message, ex) { }
		}

		/// <summary>Available <see cref="BeginInvoke">BeginInvoke</see> priority settings</summary>
		/// <seealso cref="BeginInvoke(Delegate,Object[],QueuePriority)"/>
		/// <seealso cref="BeginInvoke(Delegate,Object[],AsyncCallback,QueuePriority)"/>
		public enum QueuePriority
		{
			/// <summary>Places the delegate at the end of the work queue</summary>
			Normal,

			/// <summary>Places the delegate at the front of the work queue, ahead of all pending work items</summary>
			High
		}

		/// <summary>Writes a debug message</summary>
		/// <param name="message">Debug message</param>
		[Conditional("DEBUG_THREADPOOL")]
		public void ConfigurableThreadPoolMessage(string message)
		{
		}
	}
}
