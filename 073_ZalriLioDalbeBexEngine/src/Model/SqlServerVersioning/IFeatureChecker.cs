/*
 * Exposes, as read-only flags, which server features a target has; ISyncToScriptTableFeatures
 * receives one as targetFeatures. Each property matches a Feature member by name, though
 * SupportsDynamicDataMasking and SupportsStretchDatabase appear in the opposite order to the enum.
 */
namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    public interface IFeatureChecker
    {
        bool SupportsServiceBroker { get; }
        bool SupportsSequences { get; }
        bool SupportsSearchPropertyLists { get; }
        bool SupportsClusteredColumnstoreIndexes { get; }
        bool SupportsColumnstoreIndexes { get; }
        bool SupportsMemoryOptimizedFeatures { get; }
        bool SupportsChangeTracking { get; }
        bool SupportsFiletables { get; }
        bool SupportsLockEscalation { get; }
        bool SupportsColumnSetSparse { get; }
        bool SupportsFilestreamColumns { get; }
        bool SupportsUserDefinedTableTypes { get; }
        bool SupportsSystemDateAndTableTypes { get; }
        bool SupportsFulltextStoplists { get; }
        bool SupportsDataCompression { get; }
        bool SupportsPoisonMessageHandling { get; }
        bool SupportsCatalogsOnFilegroups { get; }
        bool SupportsFilteredIndexes { get; }
        bool SupportsMultipartNamesInSynonyms { get; }
        bool SupportsNonSqlUsers { get; }
        bool SupportsFilegroups { get; }
        bool SupportsIncrementalStatistics { get; }
        /// <summary>
        /// True means WITH APPEND must be removed from triggers for this target, unlike the
        /// Supports flags, where true allows something.
        /// </summary>
        bool RequiresWithAppendToBeRemovedFromTriggers { get; }
        bool SupportsGeographyTesselation { get; }
        bool SupportsArbitraryIndexesOnUserDefinedTableTypes { get; }
        bool SupportsSelectiveXmlIndexes { get; }
        bool SupportsUseDatabaseStatement { get; }
        bool SupportsRowLevelSecurity { get; }
        bool SupportsDynamicDataMasking { get; }
        bool SupportsStretchDatabase { get; }
        bool SupportsTemporalTables { get; }
        bool SupportsTemporalHistoryRetentionPeriods { get; }
        bool SupportsGraphTables { get; }
    }
}
