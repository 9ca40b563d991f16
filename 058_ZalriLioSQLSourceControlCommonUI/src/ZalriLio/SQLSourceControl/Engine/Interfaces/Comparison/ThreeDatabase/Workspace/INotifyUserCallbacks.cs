namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// How a background source-control operation tells the user something went wrong.
    /// </summary>
    public interface INotifyUserCallbacks
    {
        void Warn(string caption, string message);
    }
}
