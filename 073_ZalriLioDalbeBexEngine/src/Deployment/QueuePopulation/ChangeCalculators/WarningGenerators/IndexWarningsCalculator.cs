/*
 * Acts as the gate through which indexes reach the IndexesToCreate list. It screens out ignored
 * indexes, ignored statistics and indexes already queued, then checks the target's supported
 * features and records error-severity messages in the Messages collection. Warnings do not block
 * the index: it is still added to the create list afterwards, so the deployment carries both the
 * index and the reported problem.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.WarningGenerators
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
            // Ignored indexes are neither warned about nor queued.
            if (index.ShouldBeIgnored(options))
            {
                return;
            }
            if (index.Statistics && options.AreAnyEnabled(Options.IgnoreStatistics))
            {
                return;
            }

            Indexes indexes = m_IndexesChanges.IndexesToCreate;
            // An index already queued returns here, so repeat calls add no duplicate entry and do
            // not run the checks below again.
            if (indexes.Contains(index))
            {
                return;
            }

            var iRelationalIndex = index as RelationalIndex;
            IFeatureChecker checker = targetDatabase.GetSupportedFeatures();
            // The clustered check comes first and the plain columnstore check is an else-if, so
            // one index gets at most one columnstore message. For example, a clustered columnstore
            // index on a target that supports neither feature gets only the clustered message.
            if (iRelationalIndex != null && iRelationalIndex.Columnstore && iRelationalIndex.Clustered &&
                !checker.SupportsClusteredColumnstoreIndexes)
            {
                m_Warnings.AddIfNotExists(
                    new Message(@"TargetUnsupportedClusteredColumnstoreIndex",
                        @"Clustered columnstore index not supported", index, WarningSeverity.Error,
                        @"The clustered columnstore index {0} on table {1} is not supported in the target database version.",
                        index.FullyQualifiedName, index.Parent.FullyQualifiedName));
            }
            else if (iRelationalIndex != null && iRelationalIndex.Columnstore && !checker.SupportsColumnstoreIndexes)
            {
                m_Warnings.AddIfNotExists(
                    new Message(@"TargetUnsupportedColumnstoreIndex", @"Columnstore index not supported",
                        index, WarningSeverity.Error,
                        @"The columnstore index {0} on table {1} is not supported in the target database version.",
                        index.FullyQualifiedName, index.Parent.FullyQualifiedName));
            }

            // For incremental statistics, a target that supports them raises a warning only when
            // IgnoreFileGroups is fully on; a target without support always raises a warning.
            if (index.Incremental)
            {
                if (checker.SupportsIncrementalStatistics)
                {
                    if (options.AreAllEnabled(Options.IgnoreFileGroups))
                    {
                        m_Warnings.AddIfNotExists(
                            new Message(@"StatisticIncrementalWithIgnoreFileGroups",
                                @"Deploying incremental statistics while ignoring partitions", index,
                                WarningSeverity.Error,
                                "Indexes using the STATISTICS_INCREMENTAL option and statistics using the INCREMENTAL option are only supported on partitioned tables.\r\n\r\n" +
                                "The 'Ignore filegroups, partition schemes and partition functions' option is selected, so partition schemes will be ignored.This may cause the deployment of {0} on {1} to fail.\r\n\r\n" +
                                "To stop ignoring partition schemes, clear the 'Ignore filegroups, partition schemes and partition functions' option.\r\n",
                                index.FullyQualifiedName, index.Parent.FullyQualifiedName));
                    }
                }
                else
                {
                    m_Warnings.AddIfNotExists(
                        new Message(@"TargetUnsupportedStatisticIncremental",
                            @"Incremental statistics not supported", index, WarningSeverity.Error,
                            @"The STATISTICS_INCREMENTAL option for indexes and the INCREMENTAL option for statistics aren't supported in previous versions of SQL Server (SQL Server 2012 and earlier) and Microsoft Azure SQL Database. The deployment script will not include the incremental statistics option for {0} on {1}.",
                            index.FullyQualifiedName, index.Parent.FullyQualifiedName));
                }
            }

            // This line is reached after any warnings as well, so an unsupported index is still
            // queued.
            indexes.AddIfNotExists(index);
        }
    }
}
