/*
 * Runs delegates on the UI thread and reports whether marshalling is required.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface IUIThreadInvoker
    {
        bool InvokeRequired { get; }
        object Invoke(Delegate method);
        object Invoke(Delegate method, object[] args);
    }
}
