/*
 * Delegate signature for handlers told when a database's status changes.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public delegate void DatabaseStatusChangedEventHandler(object sender, DatabaseStatusChangedEventArgs args);
}
