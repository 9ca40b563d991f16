namespace ZalriLio.SQLSourceControl.CommonUI.Interfaces;

public interface ICommandLineHookMigrator
{
    /// <summary>
    /// Brings the command-line hook files of an earlier version over to this version, once, at
    /// add-in start.
    /// </summary>
    void Migrate();
}
