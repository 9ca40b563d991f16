using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A cancellable background operation that gives a result (a change set, a history).
    /// </summary>
    public interface ICancellableOperation<out T>
    {
        T Invoke();

        void CancelOperation();

        /// <summary>
        /// Progress messages while Invoke runs.
        /// </summary>
        event StatusEventHandler Status;
    }
}
