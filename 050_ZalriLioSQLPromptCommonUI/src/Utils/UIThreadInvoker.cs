using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Runs delegates on the thread that created it (the add-in's UI thread), so it is created there.
    /// Written from its callers (CommonUIModule binds ISynchronizeInvoke to it; the add-in shells hand it
    /// to their editor windows), after 037's invoker of the same name: only Invoke works.
    /// </summary>
    public class UIThreadInvoker : ISynchronizeInvoke
    {
        private readonly WindowsFormsSynchronizationContext m_SynchronizationContext = new WindowsFormsSynchronizationContext();
        private readonly Thread m_Thread = Thread.CurrentThread;

        public bool InvokeRequired => m_Thread != Thread.CurrentThread;

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            throw new NotSupportedException();
        }

        public object EndInvoke(IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        public object Invoke(Delegate method, object[] args)
        {
            object ret = null;
            m_SynchronizationContext.Send(a => ret = method.DynamicInvoke((object[])a), args);
            return ret;
        }
    }
}
