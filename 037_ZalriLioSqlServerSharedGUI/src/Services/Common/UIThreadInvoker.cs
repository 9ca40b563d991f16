/*
 * Runs delegates synchronously on the thread that created the invoker, for callers that need an
 * ISynchronizeInvoke. The constructor captures both that thread and a Windows Forms
 * synchronization context, so it must be built on the UI thread. Asynchronous invocation is not
 * supported.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    internal class UIThreadInvoker : IUIThreadInvoker, ISynchronizeInvoke
    {
        private readonly WindowsFormsSynchronizationContext m_SynchronizationContext;
        private readonly Thread m_WindowsFormsThread;

        public UIThreadInvoker()
        {
            m_WindowsFormsThread = Thread.CurrentThread;
            m_SynchronizationContext = new WindowsFormsSynchronizationContext();
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            throw new NotSupportedException();
        }

        public object EndInvoke(IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        public object Invoke(Delegate method)
        {
            object ret = null;

            // Send blocks until the delegate has run on the captured thread, and the closure
            // carries its return value back.
            m_SynchronizationContext.Send(a => { ret = method.DynamicInvoke(); }, null);

            return ret;
        }

        public object Invoke(Delegate method, object[] args)
        {
            object ret = null;

            m_SynchronizationContext.Send(a =>
            {
                // The arguments travel as Send's state object.
                var arguments = (object[]) a;
                ret = method.DynamicInvoke(arguments);
            }, args);

            return ret;
        }

        public bool InvokeRequired => m_WindowsFormsThread != Thread.CurrentThread;
    }
}
