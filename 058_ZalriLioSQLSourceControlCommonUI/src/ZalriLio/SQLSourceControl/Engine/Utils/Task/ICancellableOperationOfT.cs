namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A cancellable background operation that gives a result (a change set, a history).
    /// </summary>
    public interface ICancellableOperation<out T>
    {
        T Invoke();

        void CancelOperation();
    }
}
