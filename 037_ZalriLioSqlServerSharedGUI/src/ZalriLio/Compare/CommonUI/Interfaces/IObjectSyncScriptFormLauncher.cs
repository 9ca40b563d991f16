namespace ZalriLio.Compare.CommonUI.Interfaces
{
    /// <summary>Opens the window that shows the deployment script of one difference row.</summary>
    public interface IObjectSyncScriptFormLauncher
    {
        void DisplayObjectSyncScriptForm(object differenceRow);
    }
}
