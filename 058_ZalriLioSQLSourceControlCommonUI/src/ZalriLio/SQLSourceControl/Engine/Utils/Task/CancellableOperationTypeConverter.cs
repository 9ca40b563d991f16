using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// Hands on an operation under the result type a list binds to (an undo or get-latest change set
    /// as a plain change set); cancelling and status messages go through to the operation
    /// (written from the callers).
    /// </summary>
    public class CancellableOperationTypeConverter<TFrom, TTo> : ICancellableOperation<TTo>
        where TFrom : TTo
    {
        private readonly ICancellableOperation<TFrom> m_Operation;

        public CancellableOperationTypeConverter(ICancellableOperation<TFrom> operation)
        {
            m_Operation = operation;
        }

        public event StatusEventHandler Status
        {
            add { m_Operation.Status += value; }
            remove { m_Operation.Status -= value; }
        }

        public TTo Invoke()
        {
            return m_Operation.Invoke();
        }

        public void CancelOperation()
        {
            m_Operation.CancelOperation();
        }
    }
}
