/*
 * Database project that lists its CLR files apart from ProjectFiles and reports the SQL Server
 * version it targets.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
    public interface IDataToolsProject : IDatabaseProject, IDisposable
    {
        IEnumerable<IDatabaseProjectFile> ClrFiles { get; }
        /// <summary>The SQL Server version the project targets.</summary>
        SqlVersion ServerVersion { get; }
        /// <summary>
        /// An assembly is added together with its IAssemblyMetadata but removed by its file alone.
        /// </summary>
        void AddAssembly(IDatabaseProjectFile file, IAssemblyMetadata metadata);
        void RemoveAssembly(IDatabaseProjectFile databaseProjectFile);
    }
}
