/*
 * Holds an optional connection to a live SQL Server database. Create builds the instance and opens
 * the connection. For Azure SQL Database or EnterpriseOnDemand targets, or for sources other than
 * LiveDatabaseSource, SqlConnection stays null. A failed open is swallowed, so callers test
 * IsSqlInstanceAvailable instead of catching errors.
 */
using System;
using Microsoft.Data.SqlClient;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;


namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    public class DatabaseQueryService : IDisposable
    {
        private readonly EngineEdition m_TargetEngineEdition;

        private DatabaseQueryService(EngineEdition targetEngineEdition)
        {
            m_TargetEngineEdition = targetEngineEdition;
        }

        public bool IsSqlInstanceAvailable =>
            SqlConnection is { State: System.Data.ConnectionState.Open };
        public SqlConnection SqlConnection { get; private set; }

        public bool IsTargetDatabaseAzure => m_TargetEngineEdition is EngineEdition.AzureSqlDatabase or EngineEdition.EnterpriseOnDemand;

        /// <summary>
        /// Errors from Close are ignored so that disposal and the null reset still run. The null
        /// check lets Dispose be called more than once.
        /// </summary>
        public void Dispose()
        {
            if (SqlConnection != null)
            {
                try
                {
                    if (SqlConnection.State != System.Data.ConnectionState.Closed)
                        SqlConnection.Close();
                }
                catch
                {
                }
                SqlConnection.Dispose();
            }
            SqlConnection = null;
        }

        public static DatabaseQueryService Create(IDataSource ds, EngineEdition targetEngineEdition)
        {
            var schemaDocumentation = new DatabaseQueryService(targetEngineEdition);
            schemaDocumentation.Init(ds);
            return schemaDocumentation;
        }

        [DoNotCaptureVariables]
        private void Init(IDataSource dataSource)
        {
            if (IsTargetDatabaseAzure)
                return;

            if (dataSource is LiveDatabaseSource lds)
            {
                // The connection is assigned before Open, so when Open throws a SqlException it
                // remains set but closed, and IsSqlInstanceAvailable reports false.
                lock (SqlConnection = new SqlConnection(lds.ToConnectionString()))
                {
                    try
                    {
                        SqlConnection.Open();
                    }
                    catch (SqlException)
                    {
                    }
                }
            }
        }
    }
}
