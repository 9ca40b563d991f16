using System;
using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    public static class CancellableOperationExtensions
    {
        /// <summary>
        /// A progress task named after the operation, that invokes it through the given wrapper
        /// (which handles its errors) and cancels it when the task is cancelled.
        /// </summary>
        public static ProgressTask WrapAsProgressTask(this ICancellableOperation operation, Action<Action> wrapper)
        {
            return new ProgressTask(() => wrapper(operation.Invoke), operation)
            {
                TaskName = operation.DisplayName
            };
        }
    }
}
