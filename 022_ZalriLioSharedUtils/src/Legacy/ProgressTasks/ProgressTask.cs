// ZalriLio.Legacy.ProgressTasks: the progress task under the names its callers use; the work is
// ZalriLio.Shared.Utils.ProgressTasks.ProgressTask's.
using SharedTasks = global::ZalriLio.Shared.Utils.ProgressTasks;

namespace ZalriLio.Legacy.ProgressTasks
{
    /// <summary>
    /// A Shared.Utils progress task built from a legacy method and cancellable, reporting its
    /// state under the legacy names.
    /// </summary>
    public class ProgressTask : SharedTasks.ProgressTask, ICancellable
    {
        public ProgressTask()
        {
        }

        public ProgressTask(ProgressTaskMethod method, ICancellable cancellable)
            : base(method == null ? null : new SharedTasks.ProgressTaskMethod(method), CancellableBridge.For(cancellable))
        {
        }

        public new PROGRESS_TASK_ITEM State
        {
            get { return (PROGRESS_TASK_ITEM)base.State; }
        }

        StatusEventHandler ICancellable.Status
        {
            get { return base.Status == null ? null : new StatusEventHandler(base.Status.Invoke); }
            set { base.Status = value == null ? null : (sender, e) => value(sender, StatusEventArgs.From(e)); }
        }
    }
}
