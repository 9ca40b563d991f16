namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>
    /// The process service the run-time modules bind. No caller in the tree asks it for anything
    /// yet: ViewController starts the file explorer and the command prompt with Process.Start.
    /// </summary>
    public interface IProcessService
    {
    }
}
