using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    /// <summary>
    /// Sent when a database node is refreshed in object explorer, so that what is cached about its
    /// connection is read again.
    /// </summary>
    internal class InvalidateDatabaseConnectionEvent
    {
        public InvalidateDatabaseConnectionEvent(IDatabaseConnection databaseConnection)
        {
            DatabaseConnection = databaseConnection;
        }

        public IDatabaseConnection DatabaseConnection { get; }
    }
}
