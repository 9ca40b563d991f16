using System;

namespace ZalriLio.SQLSourceControl.Engine.Model.ChangeNotification
{
    /// <summary>
    /// Arguments of INotifyDatabaseChanges.DatabaseObjectsStateChanged (written from the callers:
    /// no handler in the tree reads a member yet).
    /// </summary>
    public class DatabaseObjectsStateChangedEventArgs : EventArgs
    {
    }
}
