using ZalriLio.Legacy.ProgressTasks;

namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// An operation run in the background that the user can cancel; DisplayName names it in
    /// progress windows.
    /// </summary>
    public interface ICancellableOperation : ICancellable
    {
        string DisplayName { get; }

        void Invoke();
    }
}
