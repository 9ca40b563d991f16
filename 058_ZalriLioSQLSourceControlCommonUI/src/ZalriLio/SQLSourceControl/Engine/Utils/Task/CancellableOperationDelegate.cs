using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// The work of a cancellable operation: it reports progress to the status and checks it for a
    /// cancel.
    /// </summary>
    public delegate void CancellableOperationDelegate(ICancellableOperationStatus status);
}
