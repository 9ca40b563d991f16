/*
 * Each member has a same-named bool property on IFeatureChecker. The values are implicit and run
 * from 0 in declaration order, so SupportsServiceBroker is 0 and SupportsSequences is 1. Inserting
 * a member in the middle renumbers every later one. RequiresWithAppendToBeRemovedFromTriggers
 * names a requirement rather than a capability.
 */
namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    public enum Feature
    {
        SupportsServiceBroker,
        SupportsSequences,
        SupportsSearchPropertyLists,
        SupportsClusteredColumnstoreIndexes,
        SupportsColumnstoreIndexes,
        SupportsMemoryOptimizedFeatures,
        SupportsChangeTracking,
        SupportsFiletables,
        SupportsLockEscalation,
        SupportsColumnSetSparse,
        SupportsFilestreamColumns,
        SupportsUserDefinedTableTypes,
        SupportsSystemDateAndTableTypes,
        SupportsFulltextStoplists,
        SupportsDataCompression,
        SupportsPoisonMessageHandling,
        SupportsCatalogsOnFilegroups,
        SupportsFilteredIndexes,
        SupportsMultipartNamesInSynonyms,
        SupportsNonSqlUsers,
        SupportsFilegroups,
        SupportsIncrementalStatistics,
        RequiresWithAppendToBeRemovedFromTriggers,
        SupportsGeographyTesselation,
        SupportsArbitraryIndexesOnUserDefinedTableTypes,
        SupportsSelectiveXmlIndexes,
        SupportsUseDatabaseStatement,
        SupportsRowLevelSecurity,
        SupportsStretchDatabase,
        SupportsDynamicDataMasking,
        SupportsTemporalTables,
        SupportsTemporalHistoryRetentionPeriods,
        SupportsGraphTables
    }
}
