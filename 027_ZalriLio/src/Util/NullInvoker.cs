using System;
using System.ComponentModel;

namespace ZalriLio.Util
{
	/// <summary>
	/// Provides a basic implementation of <c><see cref="ISynchronizeInvoke"/></c> that
	/// simply invokes whatever delegate is supplied, inline, on the current thread.
	/// </summary>
	/// <remarks>
	/// <para>The sole, static instance of this class is <see cref="NullInvoker.Instance"/>.</para>
	/// </remarks>
	/// <seealso cref="NullInvoker.Instance"/>
	public class NullInvoker : ISynchronizeInvoke
	{
		/// <summary>
		/// Sole instance of <c><see
		/// cref="NullInvoker"/></c>. Read-only and thread-safe.
		/// </summary>
		/// <remarks>
		/// <para>This is used in lieu of creating an instance of
		/// <c>NullInvoker</c> directly because the <c>NullInvoker</c> class
		/// is stateless, so there is no point in replicating unnecessary
		/// instances. It can also be used as a default parameter value when using the
		/// <c>NullInvoker</c>
		/// as a backup, should the user provide no custom <c><see
		/// cref="ISynchronizeInvoke"/></c> implementation.</para>
		/// </remarks>
		public static readonly NullInvoker Instance = new NullInvoker();

		/// <summary>
		/// Executes the supplied method.
		/// </summary>
		/// <param name="method">
		/// A <see cref="Delegate" /> that contains a method to call, in the context of the thread for the control
		/// </param>
		/// <param name="args">An array of objects to pass as arguments to the given method.</param>
		/// <returns>
		/// An <see cref="Object" /> that represents the return value from the delegate being invoked, or a null
		/// reference if the delegate has no return value.
		/// </returns>
		/// <exception cref="ArgumentNullException">method is a null reference.</exception>
		/// <remarks>
		/// This method executing the supplied delegate synchronously, i.e. it will block until the delegate has completed.
		/// </remarks>
		public object Invoke(Delegate method, params object[] args)
		{
			// Runs the method inline on the calling thread and blocks until it returns.
			if (method == null) throw new ArgumentNullException("method");
			// DynamicInvoke wraps an exception from the method in TargetInvocationException.
			// Argument count and types must match the delegate, or it throws before the call.
			return method.DynamicInvoke(args);
		}

		/// <summary>
		/// Dummy worker delegate to convert an <c><see
		/// cref="ISynchronizeInvoke.Invoke"/></c> method call into a <c><see
		/// cref="ISynchronizeInvoke.BeginInvoke"/></c> call. Works with any
		/// delegate type.
		/// </summary>
		private delegate object WorkerDelegate(Delegate method, object[] args);

		/// <summary>
		/// One worker delegate, bound to Invoke, is shared by every asynchronous call on the single
		/// instance.
		/// </summary>
		private WorkerDelegate mWorkerDelegate;

		/// <summary>
		/// The constructor is private, so Instance is the only NullInvoker.
		/// </summary>
		private NullInvoker()
		{
			mWorkerDelegate = new WorkerDelegate(Invoke);
		}

		/// <summary>
		/// Executes the supplied method request onto a background thread.
		/// </summary>
		/// <param name="method">
		/// A <see cref="Delegate" /> that contains a method to call, in the context of the thread for the control
		/// </param>
		/// <param name="args">An array of objects to pass as arguments to the given method.</param>
		/// <returns>
		/// An <see cref="IAsyncResult" /> that represents the result of the <see cref="ISynchronizeInvoke.BeginInvoke" /> operation.
		/// </returns>
		/// <exception cref="ArgumentNullException">method is a null reference.</exception>
		public IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			if (method == null) throw new ArgumentNullException("method");
			// A delegate's BeginInvoke runs Invoke on a thread-pool thread. No callback or state
			// is passed, so the caller must pass the result to EndInvoke to get the return value
			// or the exception.
			return mWorkerDelegate.BeginInvoke(method, args, null, null);
		}

		/// <summary>
		/// Blocks the thread until the supplied AsynchronousResult is complete.
		/// </summary>
		/// <param name="asyncResult">
		/// The <see cref="IAsyncResult" /> object that was returned by the most recent call to <see
		/// cref="ISynchronizeInvoke.BeginInvoke" /> for the current <see cref="ISynchronizeInvoke" />.
		/// </param>
		/// <returns>
		/// An <see cref="Object" /> that represents the return value from the delegate that was invoked, or null if the
		/// delegate has no return value.
		/// </returns>
		/// <exception cref="ArgumentNullException">asyncResult is a null reference.</exception>
		public object EndInvoke(IAsyncResult asyncResult)
		{
			if (asyncResult == null) throw new ArgumentNullException("asyncResult");
			// Blocks until the queued call completes, then returns its value or rethrows the
			// exception raised inside it.
			return mWorkerDelegate.EndInvoke(asyncResult);
		}


		/// <summary>
		/// Always returns <c>false</c>.
		/// </summary>
		/// <value>Always returns <c>false</c>.</value>
		/// <remarks>
		/// <para>This is because the <c>NullInvoker</c>'s
		/// implementation of <c><see
		/// cref="ISynchronizeInvoke.Invoke"/></c> still executes inline. </para>
		/// </remarks>
		/// <seealso cref="ISynchronizeInvoke.InvokeRequired"/>
		public bool InvokeRequired
		{
			// This is false even though BeginInvoke runs elsewhere, since Invoke has no thread
			// affinity.
			get { return false; }
		}
	}
}
