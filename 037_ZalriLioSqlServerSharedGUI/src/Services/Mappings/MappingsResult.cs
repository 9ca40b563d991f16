/*
 * Carries the outcome of building mappings in one of four shapes, each made by a static factory
 * because every constructor is private. Only WithMappings keeps the caller's collections, which
 * may be null if null is passed; the other three fill all four with new empty lists. Exception is
 * set only by Errored, and DataSourcesSelected is false only for NoDataSourcesSelected.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class MappingsResult
    {
        /// <summary>
        /// The initializer makes this true for every shape except the one whose constructor assigns
        /// false.
        /// </summary>
        public bool DataSourcesSelected { get; } = true;

        MappingsResult(IEnumerable<MappedOwner> mappedOwners, IEnumerable<UnmappedOwner> unmappedOwners, IEnumerable<MappedTable> mappedTables, IEnumerable<UnmappedTable> unmappedTables)
        {
            MappedOwners = mappedOwners;
            UnmappedOwners = unmappedOwners;
            MappedTables = mappedTables;
            UnmappedTables = unmappedTables;
        }

        MappingsResult(bool dataSourcesSelected)
        {
            DataSourcesSelected = dataSourcesSelected;
            MappedOwners = new List<MappedOwner>();
            UnmappedOwners = new List<UnmappedOwner>();
            MappedTables = new List<MappedTable>();
            UnmappedTables = new List<UnmappedTable>();
        }

        MappingsResult(System.Exception exception)
        {
            Exception = exception;
            MappedOwners = new List<MappedOwner>();
            UnmappedOwners = new List<UnmappedOwner>();
            MappedTables = new List<MappedTable>();
            UnmappedTables = new List<UnmappedTable>();
        }

        public System.Exception Exception { get; }

        public IEnumerable<MappedOwner> MappedOwners { get; }
        public IEnumerable<UnmappedOwner> UnmappedOwners { get; }

        public IEnumerable<MappedTable> MappedTables { get; }
        public IEnumerable<UnmappedTable> UnmappedTables { get; }

        public static MappingsResult WithMappings(IEnumerable<MappedOwner> mappedOwners, IEnumerable<UnmappedOwner> unmappedOwners, IEnumerable<MappedTable> mappedTables, IEnumerable<UnmappedTable> unmappedTables)
        {
            return new MappingsResult(mappedOwners, unmappedOwners, mappedTables, unmappedTables);
        }

        public static MappingsResult NoDataSourcesSelected()
        {
            return new MappingsResult(false);
        }

        /// <summary>
        /// The result still reports data sources as selected, so callers tell an error apart by a
        /// non-null Exception.
        /// </summary>
        public static MappingsResult Errored(System.Exception ex)
        {
            return new MappingsResult(ex);
        }

        /// <summary>
        /// Differs from NoDataSourcesSelected only in DataSourcesSelected being true.
        /// </summary>
        public static MappingsResult EmptyMappingsResult()
        {
            return new MappingsResult(true);
        }
    }
}
