using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Database
{
    /// <summary>
    /// Gives the connection to the database of the current context, if there is one.
    /// </summary>
    public interface IDatabaseConnectionProvider
    {
        bool TryGetDatabaseConnection(out IDatabaseConnection databaseConnection);
    }
}
