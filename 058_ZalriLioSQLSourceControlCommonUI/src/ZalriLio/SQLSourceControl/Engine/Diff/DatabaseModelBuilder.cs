using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The database-model builder the main pane takes and the controller hands to each bound
    /// database (written from the callers): the live database is registered by the compare engine
    /// over the connection's connection string.
    /// </summary>
    internal sealed class DatabaseModelBuilder : IDatabaseModelBuilder
    {
        public DalbeBex.Engine.Database BuildLiveDatabase(IDatabaseConnection databaseConnection)
        {
            var database = new DalbeBex.Engine.Database();
            database.Register(ConnectionProperties.FromSqlConnectionStringBuilder(new SqlConnectionStringBuilder(databaseConnection.ConnectionString)), CompareEngineOptions.Default);
            return database;
        }
    }
}
