namespace ZalriLio.SQLSourceControl.Engine.Utils.Task
{
    /// <summary>
    /// An operation run in the background that the user can cancel; DisplayName names it in
    /// progress windows.
    /// </summary>
    public interface ICancellableOperation
    {
        string DisplayName { get; }

        void Invoke();

        void CancelOperation();
    }
}
