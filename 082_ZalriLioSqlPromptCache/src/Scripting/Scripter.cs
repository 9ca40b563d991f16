/*
 * Static entry points that each open a connection source from the provider and pass its
 * connection, server version and database name to an ObjectFactory loader. They then return the
 * loaded scripting object. The using block disposes the connection source as soon as the loader
 * returns, so any reading on that connection must happen inside the loader call. Tables, views,
 * functions and procedures are located by schema and name. Both trigger kinds are located by
 * object id. Every method except the table one passes its objectDecoder delegate straight through
 * to the loader.
 */
using System;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal static class Scripter
    {
        /// <summary>
        /// The table loader takes no decoder delegate, unlike every other method here.
        /// </summary>
        internal static Table GetTableScripter(IDatabaseConnectionProvider connectionProvider, string schemaName, string tableName)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetTable(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, schemaName, tableName);
            }
        }

        internal static View GetViewScripter(IDatabaseConnectionProvider connectionProvider, string schemaName, string viewName, Func<string> objectDecoder)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetView(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, schemaName, viewName, objectDecoder);
            }
        }

        /// <summary>
        /// Shares GetStoredProcedureFunction with GetStoredProcedureScripter; the two methods
        /// differ only in parameter naming.
        /// </summary>
        internal static StoredProcedureFunctionTrigger GetFunctionScripter(IDatabaseConnectionProvider connectionProvider, string schemaName, string functionName, Func<string> objectDecoder)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetStoredProcedureFunction(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, schemaName, functionName, objectDecoder);
            }
        }

        internal static StoredProcedureFunctionTrigger GetStoredProcedureScripter(IDatabaseConnectionProvider connectionProvider, string schemaName, string spName, Func<string> objectDecoder)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetStoredProcedureFunction(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, schemaName, spName, objectDecoder);
            }
        }
        /// <summary>
        /// Looks the trigger up by object id, not by schema and name. The result is the same type
        /// used for procedures and functions.
        /// </summary>
        internal static StoredProcedureFunctionTrigger GetTriggerScripter(IDatabaseConnectionProvider connectionProvider, int objectId, Func<string> objectDecoder)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetTrigger(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, objectId, objectDecoder);
            }
        }

        /// <summary>
        /// DDL triggers also use an object id but come back as their own DdlTrigger type from a
        /// separate loader.
        /// </summary>
        internal static DdlTrigger GetDdlTriggerScripter(IDatabaseConnectionProvider connectionProvider, int objectId, Func<string> objectDecoder)
        {
            using (var wrapper = connectionProvider.GetConnectionSource())
            {
                return ObjectFactory.GetDdlTrigger(wrapper.Connection, connectionProvider.ServerVersion, connectionProvider.DatabaseName, objectId, objectDecoder);
            }
        }
    }
}
