using System;
using ZalriLio.SQLSourceControl.Engine.Model.ChangeNotification;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification
{
    /// <summary>
    /// Raises an event when the source control state of a database's objects changes (written
    /// from the callers: the state service implements it beside IObjectExplorerStateService).
    /// </summary>
    public interface INotifyDatabaseChanges
    {
        event EventHandler<DatabaseObjectsStateChangedEventArgs> DatabaseObjectsStateChanged;
    }
}
