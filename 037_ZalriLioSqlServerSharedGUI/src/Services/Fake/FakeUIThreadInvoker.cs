/*
 * Runs delegates at once on the calling thread: InvokeRequired is always false, and each Invoke
 * returns what DynamicInvoke returns.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    [ExcludeFromCodeCoverage]
    internal class FakeUIThreadInvoker : IUIThreadInvoker
    {
        public bool InvokeRequired => false;

        public object Invoke(Delegate method)
        {
            return method.DynamicInvoke();
        }

        public object Invoke(Delegate method, object[] args)
        {
            return method.DynamicInvoke(args);
        }
    }
}
