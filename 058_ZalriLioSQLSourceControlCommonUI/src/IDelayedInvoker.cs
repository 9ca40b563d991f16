/*
 * Invoker whose BeginInvoke and Invoke take the same arguments as Control.BeginInvoke and
 * Control.Invoke. AddCandidate registers controls that can act as invokers, and the other two
 * calls are conditional variants.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI;

public interface IDelayedInvoker
{
    void InvokeWithRevertToCurrentThreadOnFail(Action action);

    void BeginInvoke(Delegate method, params object[] args);

    object Invoke(Delegate method, params object[] args);

    void InvokeIfNotShuttingDown(Delegate method, params object[] args);

    void AddCandidate(Control invoker);
}
