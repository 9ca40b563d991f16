using ZalriLio.SQLSourceControl.CommonUI.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Bound by SscMainModule; ConnectedSsmsAddIn calls Migrate once at start. Where an earlier
    /// version kept its hook files is in no file, so this brings nothing over.
    /// </summary>
    internal sealed class CommandLineHookMigrator : ICommandLineHookMigrator
    {
        public void Migrate()
        {
        }
    }
}
