/*
 * Event wiring that pairs HookUpEvents, which takes the DTE2 application, with UnHookEvents.
 * Select picks a database by name and connection string.
 */
using EnvDTE80;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface ISharedSsmsObjectExplorer
{
    void HookUpEvents(DTE2 application);
    void UnHookEvents();
    void Select(DatabaseName databaseName, string connectionString);
}
