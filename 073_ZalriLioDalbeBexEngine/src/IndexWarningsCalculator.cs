/*
 * Decides whether an index or statistic is queued for creation and attaches target-version
 * warnings to it. Ignored indexes, statistics under IgnoreStatistics and indexes already queued
 * return early. Otherwise columnstore and incremental-statistics support are checked against the
 * target database's features, and the index is then added to the shared IndexesToCreate list.
 * Warnings, even those of Error severity, do not stop the index from being queued.
 */
using System;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    public class IndexWarningsCalculator
    {
        private readonly Messages m_Warnings;
        private readonly IndexesChanges m_IndexesChanges;

        public IndexWarningsCalculator(Messages warnings, IndexesChanges indexesChanges)
        {
            m_Warnings = warnings;
            m_IndexesChanges = indexesChanges;
        }

        internal void TryAddOrWarnAboutIndex(Index index, IDatabase targetDatabase, Options options)
        {
            if (index.ShouldBeIgnored(options))
                return;

            // Statistics objects are skipped only when the IgnoreStatistics option is on.
            if (index.Statistics)
                if (options.AreAnyEnabled(Options.IgnoreStatistics))
                    return;

            // don't add duplicate indexes
            Indexes missingIndexes = m_IndexesChanges.IndexesToCreate;
            // Indexes that are already queued return before any warnings are added, so repeated
            // calls do not warn twice about the same index.
            if (missingIndexes.Contains(index))
                return;

            RelationalIndex relationalIndex = index as RelationalIndex;
            var supportedFeatures = targetDatabase.GetSupportedFeatures();
            // Clustered columnstore is tested first, so an index gets at most one columnstore
            // warning. A clustered columnstore index on a target lacking clustered support takes
            // this branch even when plain columnstore is supported.
            if (relationalIndex != null && relationalIndex.Columnstore && relationalIndex.Clustered &&
                !supportedFeatures.SupportsClusteredColumnstoreIndexes)
            {
                m_Warnings.AddIfNotExists(new Message("TargetUnsupportedClusteredColumnstoreIndex",
                    index, WarningSeverity.Error,
                    "The columnstore index {0} on table {1} is not supported in the target database version.",
                    index.FullyQualifiedName, index.Parent.FullyQualifiedName));
            }
            else if (relationalIndex != null && relationalIndex.Columnstore &&
                     !supportedFeatures.SupportsColumnstoreIndexes)
            {
                m_Warnings.AddIfNotExists(new Message("TargetUnsupportedColumnstoreIndex",
                    index, WarningSeverity.Error,
                    "The columnstore index {0} on table {1} is not supported in the target database version.",
                    index.FullyQualifiedName, index.Parent.FullyQualifiedName));
            }

            // Incremental indexes warn in two cases. An unsupported target always warns. A
            // supported target warns only when every IgnoreFileGroups flag is on, since ignored
            // partition schemes conflict with incremental statistics, which need partitioned
            // tables.
            if(index.Incremental)
            {
                if(supportedFeatures.SupportsIncrementalStatistics)
                {
                    if(options.AreAllEnabled(Options.IgnoreFileGroups))
                    {
                        m_Warnings.AddIfNotExists(new Message("StatisticIncrementalWithIgnoreFileGroups",
                            index, WarningSeverity.Error,
                            "Indexes using the STATISTICS_INCREMENTAL option and statistics using the INCREMENTAL option are only supported on partitioned tables.\r\n\r\n" +
                            "The 'Ignore filegroups, partition schemes and partition functions' option is selected, so partition schemes will be ignored." +
                            "This may cause the deployment of {0} on {1} to fail.\r\n\r\n" +
                            "To stop ignoring partition schemes, clear the 'Ignore filegroups, partition schemes and partition functions' option.\r\n",
                            index.FullyQualifiedName, index.Parent.FullyQualifiedName));
                    }
                }
                else
                {
                    m_Warnings.AddIfNotExists(new Message("TargetUnsupportedStatisticIncremental", index, WarningSeverity.Error,
                        "The STATISTICS_INCREMENTAL option for indexes and the INCREMENTAL option for statistics aren't supported in previous versions of SQL Server (SQL Server 2012 and earlier) and Microsoft Azure SQL Database. The deployment script will not include the incremental statistics option for {0} on {1}.",
                        index.FullyQualifiedName, index.Parent.FullyQualifiedName));
                }
            }

            // This is reached by every index that did not return early, whatever warnings were
            // added.
            missingIndexes.AddIfNotExists(index);
        }
    }
}
