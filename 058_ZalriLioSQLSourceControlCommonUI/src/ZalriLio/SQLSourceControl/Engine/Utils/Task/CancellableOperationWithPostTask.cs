namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// A cancellable operation whose post task has nothing to do (written from the callers: the
    /// working folder's get latest and undo hold no workspace lock to give back afterwards).
    /// </summary>
    public class CancellableOperationWithPostTask : CancellableOperation, ICancellableOperationWithPostTask
    {
        public CancellableOperationWithPostTask(string displayName, CancellableOperationDelegate operation, IStatusHandlerFactory statusHandlerFactory)
            : base(displayName, operation, statusHandlerFactory)
        {
        }

        public void ExecutePostTask()
        {
        }
    }
}
