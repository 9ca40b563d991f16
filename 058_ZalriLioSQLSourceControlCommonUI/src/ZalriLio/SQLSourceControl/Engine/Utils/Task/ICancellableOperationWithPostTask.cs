namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// An operation with work to do once its progress dialog has closed, run or not (written from the
    /// callers: the revert and retrieve controllers call ExecutePostTask after the task runner returns).
    /// </summary>
    public interface ICancellableOperationWithPostTask : ICancellableOperation
    {
        void ExecutePostTask();
    }
}
