/*
 * Cancels an upload on a server by queuing a foreground, non-retryable task with two steps: the
 * cancel call, then a refresh of the server's information and an update request. Cancel builds the
 * task in GetTask and passes it to the default task manager's ExecuteTaskAsync. Both steps read
 * the item from the task's Values dictionary under the same key that GetTask stores it with, so
 * the key strings must stay identical.
 */
using ZalriLio.SQLBackup.Engine.Progress;
using ZalriLio.SQLBackup.Engine.Properties;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    public static class CancelUpload
    {
        public static void Cancel(ServerInProgressItem item)
        {
            var task = GetTask(item);
            TaskManager.DefaultTaskManager.ExecuteTaskAsync(task);
        }

        private static ITask GetTask(ServerInProgressItem item)
        {
            var task = TaskManager.DefaultTaskManager.CreateTask("Upload cancellation");
            task.Values.Add("ServerInProgressItem", item);
            task.CanRetry = false;
            task.IsForeground = true;
            task.AddStep("Cancel upload", UploadCancelStep);
            task.AddStep(Resources.Operation_RefeshingServerInformation, RefreshServerInfo);
            return task;
        }

        private static void RefreshServerInfo(ITaskStep step)
        {
            var item = step.Task.Values["ServerInProgressItem"] as ServerInProgressItem;
            item.Server.RefreshServerInformation();
            item.Server.RequestUpdate();
        }

        private static void UploadCancelStep(ITaskStep step)
        {
            var item = step.Task.Values["ServerInProgressItem"] as ServerInProgressItem;
            // This is set before either FailWithError call below, so the NextStep action applies
            // to both failure paths.
            step.OnFailed = ExecutorAction.NextStep;
            step.AddInformation("Show server name", "Server: " + item.Server.Name, null);
            step.AddInformation("Show upload details", item.FileName, null);
            if (item.IsUpload == false)
            {
                step.FailWithError("Not an upload", "Selected item is not an upload.", null);
            }

            string errorMessage;
            if (ServerUtilities.CancelUpload(item.Server, item.UploadId, out errorMessage) == false)
            {
                step.FailWithError("Cancellation failed", errorMessage, null);
            }
        }
    }
}
