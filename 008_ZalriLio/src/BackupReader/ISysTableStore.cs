/*
 * Store for system-table data that must be initialised from a page provider before it is queried
 * through IDbCommand.
 */
using System;
using System.Data;

namespace ZalriLio.BackupReader
{
    using ZalriLio.BackupReaderInterfaces;
    internal interface ISysTableStore : IDisposable
    {
        bool Initialised { get; }

        bool Bootstrapped { get; }

        /// <summary>
        /// Commands run against the store rather than against the backup pages.
        /// </summary>
        IDbCommand CreateCommand();

        void Initialise(IPageProvider pageProvider, IProgressTracker tracker);

        void InitialiseMetaInformation(IPageProvider pageProvider, IProgressTracker tracker);

        string DataStoreDirectory { get; }

        /// <summary>
        /// Fills one named table from pages using the provider's schema. CreateEmptyTable only
        /// creates a table from a given schema.
        /// </summary>
        void PopulateTable(ITableName name, IPageProvider pageProvider, ZalriLio.BackupReader.MTFReader.ISchemaProvider schemaProvider, IProgressTracker tracker);

        void CreateEmptyTable(ITableName name, ZalriLio.BackupReader.MTFReader.TableSchema schema);
    }
}
