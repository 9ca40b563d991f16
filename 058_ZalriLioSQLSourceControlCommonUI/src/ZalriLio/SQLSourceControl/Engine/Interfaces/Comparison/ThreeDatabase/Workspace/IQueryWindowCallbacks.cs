namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace
{
    /// <summary>
    /// Query windows a source-control operation opens (a script to read) or closes in the host.
    /// </summary>
    public interface IQueryWindowCallbacks
    {
        void CloseQueryWindows();

        void OpenQueryWindow(string fileName);
    }
}
