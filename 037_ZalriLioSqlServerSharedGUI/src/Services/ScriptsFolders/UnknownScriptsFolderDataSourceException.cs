/*
 * An exception type that keeps the data source it was raised for. The constructor stores the
 * source and passes no message to the base Exception.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    public class UnknownScriptsFolderDataSourceException : Exception
    {
        private readonly IDataSource m_DataSource;

        public UnknownScriptsFolderDataSourceException(IDataSource dataSource)
        {
            m_DataSource = dataSource;
        }
    }
}
