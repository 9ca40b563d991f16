/*
 * Answers feature questions about a target SQL Server edition from a fixed set of Feature flags,
 * and supplies the per-edition sets that are combined to build it. FeatureSets holds one set per
 * edition listing what that edition adds, plus a base set, a set used only for 2005 and a
 * standalone Azure set. CompatibilityChecker unions the right sets and passes the result to the
 * Features constructor. Each Supports or Requires property is then a membership test on that set.
 */
namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    using System.Collections.Generic;

    /// <summary>
    /// A feature is supported only if it was in the set passed at construction. Anything absent
    /// reads as false, so an empty sequence gives a checker that answers false everywhere.
    /// </summary>
    internal class Features : IFeatureChecker
    {
        /// <summary>
        /// A private copy, so later changes to the caller's collection do not alter the answers.
        /// </summary>
        private readonly HashSet<Feature> m_Features;

        public Features(IEnumerable<Feature> features)
        {
            // Repeated flags in the input collapse to one entry; a null input makes the HashSet
            // constructor throw ArgumentNullException.
            m_Features = new HashSet<Feature>(features);
        }

        public bool SupportsServiceBroker { get { return m_Features.Contains(Feature.SupportsServiceBroker); } }
        public bool SupportsSequences { get { return m_Features.Contains(Feature.SupportsSequences); } }
        public bool SupportsSearchPropertyLists { get { return m_Features.Contains(Feature.SupportsSearchPropertyLists); } }
        public bool SupportsClusteredColumnstoreIndexes { get { return m_Features.Contains(Feature.SupportsClusteredColumnstoreIndexes); } }
        public bool SupportsColumnstoreIndexes { get { return m_Features.Contains(Feature.SupportsColumnstoreIndexes); } }
        public bool SupportsMemoryOptimizedFeatures { get { return m_Features.Contains(Feature.SupportsMemoryOptimizedFeatures); } }
        public bool SupportsChangeTracking { get { return m_Features.Contains(Feature.SupportsChangeTracking); } }
        public bool SupportsFiletables { get { return m_Features.Contains(Feature.SupportsFiletables); } }
        public bool SupportsLockEscalation { get { return m_Features.Contains(Feature.SupportsLockEscalation); } }
        public bool SupportsColumnSetSparse { get { return m_Features.Contains(Feature.SupportsColumnSetSparse); } }
        public bool SupportsFilestreamColumns { get { return m_Features.Contains(Feature.SupportsFilestreamColumns); } }
        public bool SupportsUserDefinedTableTypes { get { return m_Features.Contains(Feature.SupportsUserDefinedTableTypes); } }
        public bool SupportsSystemDateAndTableTypes { get { return m_Features.Contains(Feature.SupportsSystemDateAndTableTypes); } }
        public bool SupportsFulltextStoplists { get { return m_Features.Contains(Feature.SupportsFulltextStoplists); } }
        public bool SupportsDataCompression { get { return m_Features.Contains(Feature.SupportsDataCompression); } }
        public bool SupportsPoisonMessageHandling { get { return m_Features.Contains(Feature.SupportsPoisonMessageHandling); } }
        public bool SupportsCatalogsOnFilegroups { get { return m_Features.Contains(Feature.SupportsCatalogsOnFilegroups); } }
        public bool SupportsFilteredIndexes { get { return m_Features.Contains(Feature.SupportsFilteredIndexes); } }
        public bool SupportsMultipartNamesInSynonyms { get { return m_Features.Contains(Feature.SupportsMultipartNamesInSynonyms); } }
        public bool SupportsNonSqlUsers { get { return m_Features.Contains(Feature.SupportsNonSqlUsers); } }
        public bool SupportsFilegroups { get { return m_Features.Contains(Feature.SupportsFilegroups); } }
        public bool SupportsIncrementalStatistics { get { return m_Features.Contains(Feature.SupportsIncrementalStatistics); } }
        /// <summary>
        /// Reads the same way as the Supports flags; the flag comes from the 2012 set, so it is
        /// present for 2012 and later editions and for Azure.
        /// </summary>
        public bool RequiresWithAppendToBeRemovedFromTriggers { get { return m_Features.Contains(Feature.RequiresWithAppendToBeRemovedFromTriggers); } }
        public bool SupportsGeographyTesselation { get { return m_Features.Contains(Feature.SupportsGeographyTesselation); } }
        public bool SupportsArbitraryIndexesOnUserDefinedTableTypes { get { return m_Features.Contains(Feature.SupportsArbitraryIndexesOnUserDefinedTableTypes); } }
        public bool SupportsSelectiveXmlIndexes { get { return m_Features.Contains(Feature.SupportsSelectiveXmlIndexes); } }
        public bool SupportsUseDatabaseStatement { get { return m_Features.Contains(Feature.SupportsUseDatabaseStatement); } }
        public bool SupportsRowLevelSecurity { get { return m_Features.Contains(Feature.SupportsRowLevelSecurity); } }
        public bool SupportsStretchDatabase { get { return m_Features.Contains(Feature.SupportsStretchDatabase); } }
        public bool SupportsDynamicDataMasking { get { return m_Features.Contains(Feature.SupportsDynamicDataMasking); } }
        public bool SupportsTemporalTables { get { return m_Features.Contains(Feature.SupportsTemporalTables); } }
        public bool SupportsTemporalHistoryRetentionPeriods { get { return m_Features.Contains(Feature.SupportsTemporalHistoryRetentionPeriods);  } }
        public bool SupportsGraphTables { get { return m_Features.Contains(Feature.SupportsGraphTables);  } }
    }

    /// <summary>
    /// Every property builds a new HashSet on each read, so callers may union or change the result
    /// without affecting other readers.
    /// </summary>
    public static class FeatureSets
    {
        /// <summary>
        /// Added to the union only for SqlServer2017.
        /// </summary>
        public static HashSet<Feature> SqlServer2017Features
        {
            get
            {
                return new HashSet<Feature>
                          {
                              Feature.SupportsTemporalHistoryRetentionPeriods,
                              Feature.SupportsGraphTables,
                          };
            }
        }

        /// <summary>
        /// Included for SqlServer2016 and SqlServer2017.
        /// </summary>
        public static HashSet<Feature> SqlServer2016Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                    Feature.SupportsRowLevelSecurity,
                    Feature.SupportsStretchDatabase,
                    Feature.SupportsDynamicDataMasking,
                    Feature.SupportsTemporalTables,
                           };
            }
        }

        /// <summary>
        /// Included for SqlServer2014 and every later non-Azure edition.
        /// </summary>
        public static HashSet<Feature> SqlServer2014Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsClusteredColumnstoreIndexes,
                               Feature.SupportsMemoryOptimizedFeatures,
                               Feature.SupportsIncrementalStatistics,
                               Feature.SupportsArbitraryIndexesOnUserDefinedTableTypes
                           };
            }
        }

        /// <summary>
        /// Holds the single feature that separates SqlServer2012Sp1 from SqlServer2012; it is
        /// included from 2012 SP1 onward.
        /// </summary>
        public static HashSet<Feature> SqlServer2012Sp1Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsSelectiveXmlIndexes
                           };
            }
        }

        /// <summary>
        /// Included for SqlServer2012 and every later non-Azure edition, SqlServer2012Sp1 among
        /// them.
        /// </summary>
        public static HashSet<Feature> SqlServer2012Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsSequences,
                               Feature.SupportsSearchPropertyLists,
                               Feature.SupportsColumnstoreIndexes,
                               Feature.SupportsFiletables,
                               Feature.RequiresWithAppendToBeRemovedFromTriggers,
                               Feature.SupportsGeographyTesselation,
                           };
            }
        }

        /// <summary>
        /// Included from SqlServer2008R2 onward, but not for plain SqlServer2008.
        /// </summary>
        public static HashSet<Feature> SqlServer2008R2Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsPoisonMessageHandling
                           };
            }
        }

        /// <summary>
        /// Included for SqlServer2008 and every later non-Azure edition.
        /// </summary>
        public static HashSet<Feature> SqlServer2008Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsFulltextStoplists,
                               Feature.SupportsChangeTracking,
                               Feature.SupportsLockEscalation,
                               Feature.SupportsColumnSetSparse,
                               Feature.SupportsFilestreamColumns,
                               Feature.SupportsUserDefinedTableTypes,
                               Feature.SupportsSystemDateAndTableTypes,
                               Feature.SupportsDataCompression,
                               Feature.SupportsFilteredIndexes
                           };
            }
        }

        /// <summary>
        /// Unioned only for SqlServer2005, so SupportsCatalogsOnFilegroups is false for every other
        /// edition, Azure included.
        /// </summary>
        public static HashSet<Feature> SqlServer2005OnlyFeatures
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsCatalogsOnFilegroups,
                           };
            }
        }

        /// <summary>
        /// Included for every non-Azure edition.
        /// </summary>
        public static HashSet<Feature> SqlServer2005Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsServiceBroker
                           };
            }
        }

        /// <summary>
        /// Included for every non-Azure edition. Entries listed twice collapse to one, leaving four
        /// distinct flags.
        /// </summary>
        public static HashSet<Feature> SqlServerBaseFeatures
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsMultipartNamesInSynonyms,
                               Feature.SupportsNonSqlUsers,
                               Feature.SupportsFilegroups,
                               Feature.SupportsUseDatabaseStatement,
                               Feature.SupportsMultipartNamesInSynonyms,
                               Feature.SupportsNonSqlUsers,
                               Feature.SupportsFilegroups,
                           };
            }
        }

        /// <summary>
        /// Used alone for Azure, with no base or 2005 set added. Flags such as SupportsFilegroups,
        /// SupportsServiceBroker, SupportsMemoryOptimizedFeatures and SupportsFiletables therefore
        /// read false there.
        /// </summary>
        public static HashSet<Feature> AzureV12Features
        {
            get
            {
                return new HashSet<Feature>
                           {
                               Feature.SupportsLockEscalation,
                               Feature.SupportsColumnSetSparse,
                               Feature.SupportsUserDefinedTableTypes,
                               Feature.SupportsSystemDateAndTableTypes,
                               Feature.SupportsFilteredIndexes,
                               Feature.SupportsGeographyTesselation,
                               Feature.SupportsSequences,
                               Feature.SupportsColumnstoreIndexes,
                               Feature.SupportsClusteredColumnstoreIndexes,
                               Feature.SupportsChangeTracking,
                               Feature.SupportsFulltextStoplists,
                               Feature.SupportsDataCompression,
                               Feature.SupportsSelectiveXmlIndexes,
                               Feature.RequiresWithAppendToBeRemovedFromTriggers,
                               Feature.SupportsIncrementalStatistics,
                               Feature.SupportsArbitraryIndexesOnUserDefinedTableTypes,
                               Feature.SupportsRowLevelSecurity,
                               Feature.SupportsDynamicDataMasking,
                               Feature.SupportsTemporalTables,
                               Feature.SupportsTemporalHistoryRetentionPeriods
                           };
            }
        }
    }
}
