/*
 * Runs the action directly on the calling thread, after rejecting null with ArgumentNullException.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    internal sealed class SimpleActionInvoker : IActionInvoker
    {
        public void ExecuteAction(Action action)
        {
            if (action == null) throw new ArgumentNullException("action");
            action();
        }
    }
}
