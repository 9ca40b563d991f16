using Microsoft.Data.SqlClient;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// Scripts a named database object as ALTER, through SMO, for the studio's query window.
    /// </summary>
    public interface ISmoAdapter
    {
        string ScriptAsAlter(SqlConnection openSqlConnection, string databaseName, string schemaName, string scriptableObjectName);

        string ScriptAsAlter(string connectionString, string databaseName, string schemaName, string scriptableObjectName);
    }
}
