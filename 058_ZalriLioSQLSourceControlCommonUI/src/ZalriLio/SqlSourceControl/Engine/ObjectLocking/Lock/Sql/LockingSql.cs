using System;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;

namespace ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql
{
    /// <summary>
    /// Runs one statement against the objects that the object locking install script creates in
    /// the server's ZalriLio database. The object's database, schema and name go in as the
    /// parameters @db_name, @schema_name and @object_name.
    /// </summary>
    internal static class LockingSql
    {
        internal static T Run<T>(string connectionString, string sql, SocDatabaseObject databaseObject, Func<SqlCommand, T> execute)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                if (databaseObject != null)
                {
                    AddParameter(command, "@db_name", databaseObject.DatabaseName);
                    AddParameter(command, "@schema_name", databaseObject.Schema);
                    AddParameter(command, "@object_name", databaseObject.Name);
                }
                connection.Open();
                return execute(command);
            }
        }

        internal static void AddParameter(SqlCommand command, string name, string value)
        {
            command.Parameters.Add(name, SqlDbType.NVarChar, -1).Value = (object) value ?? DBNull.Value;
        }
    }
}
