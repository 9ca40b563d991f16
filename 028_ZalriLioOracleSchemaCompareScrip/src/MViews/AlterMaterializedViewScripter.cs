/*
 * Builds an ALTER MATERIALIZED VIEW statement that moves the target view toward the source view.
 * GetSql asks GetAlterBody for the clause text and adds the statement header with the target's
 * mapped fully qualified name only when that text is not blank. GetAlterBody checks the difference
 * flags in a fixed order. For each flag that is set, it starts a new line and writes a clause
 * built from the source object's value. Several clauses also depend on the target database version
 * or on script options, and if nothing is written the caller gets an empty string.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.MViews
{
    public static class AlterMaterializedViewScripter
    {
        /// <summary>
        /// The body starts with a line break, so the view name and the first clause end up on
        /// separate lines; a body that holds only whitespace counts as nothing to alter.
        /// </summary>
        public static string GetSql(MaterializedViewDifference difference, ScriptInformation scriptInformation)
        {
            var alterBody = GetAlterBody(difference, scriptInformation.TargetDatabaseVersion, scriptInformation.Options);

            if (!string.IsNullOrWhiteSpace(alterBody))
            {
                return string.Format("ALTER MATERIALIZED VIEW {0}{1}", scriptInformation.GetMappedFQN(difference.ObjectInTarget),
                    alterBody);
            }

            return string.Empty;
        }

        private static string GetAlterBody(MaterializedViewDifference difference, DatabaseVersion dbVersion, ObjectModel.Options options)
        {
            var sw = new StringWriter(4);

            // select correct unusable before and begining with
            // if database supports it
            bool targetAllowsUnusableBefore = difference.UnusableBeforeDifferent && difference.ObjectInTarget.Database.DatabaseVersion >= DatabaseVersion.TwelveC;
            // These two flags use the target object's database version, not the version passed in.
            // They also force the query rewrite clause further down.
            bool targetAllowsUnusableBeginningWith = difference.UnusableBeginningWithDifferent && difference.ObjectInTarget.Database.DatabaseVersion >= DatabaseVersion.TwelveC;

            // ALLOCATE EXTENT needs all four conditions, and only the target's deferred state is
            // checked, not the source's.
            if (options[Option.IncludeDeferredSegments] && difference.IsSegmentDeferredDifferent && dbVersion >= DatabaseVersion.ElevenG2 && difference.ObjectInTarget.IsSegmentDeferred)
            {
                sw.AppendLine();
                sw.Append("ALLOCATE EXTENT");
            }

            // Any of these six refresh differences opens one shared REFRESH clause, and its
            // sub-clauses are indented one level. For example, if only Next differs, the output is
            // "REFRESH" and then an indented "NEXT <expression>".
            if (difference.TrustedConstraintsDifferent ||
                difference.RefreshModeDifferent ||
                difference.RefreshMethodDifferent ||
                difference.StartWithDifferent ||
                difference.NextDifferent ||
                difference.RefreshKeyDifferent)
            {
                sw.AppendLine();
                sw.Append("REFRESH");
                sw.Indent++;

                if (difference.TrustedConstraintsDifferent)
                {
                    sw.AppendLine();
                    sw.Append("USING ");
                    sw.Append(difference.ObjectInSource.TrustedConstraints ? "TRUSTED" : "ENFORCED");
                    sw.Append(" CONSTRAINTS");
                }

                if (difference.RefreshModeDifferent)
                {
                    sw.AppendLine();
                    sw.Append("ON ");
                    // Every mode other than OnDemand is written as COMMIT.
                    sw.Append(difference.ObjectInSource.RefreshMode == MaterializedViewRefreshMode.OnDemand ? "DEMAND" : "COMMIT");
                }

                if (difference.RefreshMethodDifferent)
                {
                    sw.AppendLine();
                    // Force and Complete map to their keywords, and any other method value falls
                    // through to FAST.
                    sw.Append(difference.ObjectInSource.RefreshMethod == MaterializedViewRefreshMethod.Force ? "FORCE" :
                                difference.ObjectInSource.RefreshMethod == MaterializedViewRefreshMethod.Complete ? "COMPLETE" :
                                    "FAST");
                }

                if (difference.StartWithDifferent)
                {
                    sw.AppendLine();
                    sw.Append("START WITH ");
                    // START WITH and NEXT expressions are appended exactly as stored, without
                    // quoting.
                    sw.Append(difference.ObjectInSource.StartWith);
                }

                if (difference.NextDifferent)
                {
                    sw.AppendLine();
                    sw.Append("NEXT ");
                    sw.Append(difference.ObjectInSource.Next);
                }

                if (difference.RefreshKeyDifferent)
                {
                    sw.AppendLine();
                    // This clause is written whenever the refresh key differs, whatever the
                    // source's value.
                    sw.Append("WITH PRIMARY KEY");
                }

                // Restoring the indent makes the clauses below start at the outer level again.
                sw.Indent--;
            }

            // If an UNUSABLE BEFORE or BEGINNING WITH change is allowed, the source's rewrite
            // setting is also written, even when rewrite itself did not differ.
            if (difference.RewriteEnabledDifferent |
                targetAllowsUnusableBefore |
                targetAllowsUnusableBeginningWith)
            {
                sw.AppendLine();
                sw.Append(difference.ObjectInSource.RewriteEnabled ? "ENABLE" : "DISABLE");
                sw.Append(" QUERY REWRITE");
            }

            // When IgnoreParallel is set, parallel differences are dropped entirely; otherwise the
            // clause is built in explicit mode.
            if (!options[Option.IgnoreParallel])
            {
                if (difference.ParallelDegreeDifferent || difference.ParallelInstancesDifferent)
                {
                    sw.AppendLine();
                    sw.Append(ParallelScripter.GetParallelClause(difference.ObjectInSource.ParallelDegree, difference.ObjectInSource.ParallelInstances, true));
                }
            }

            if (difference.CacheDifferent)
            {
                sw.AppendLine();
                sw.Append(difference.ObjectInSource.Cache ? "CACHE" : "NOCACHE");
            }

            // Written only when the organization differs and the source is not heap; nothing
            // follows the keyword.
            if (difference.ObjectInSource.TableOrganization != TableOrganization.Heap &&
                difference.ObjectInSource.TableOrganization != difference.ObjectInTarget.TableOrganization)
            {
                sw.AppendLine();
                sw.Append("ORGANIZATION INDEX ");
                // currently does not support more than basic table organizations
            }

            // The pattern match fails when the source storage is not heap storage or its Logging
            // is null, and then no logging clause is written.
            if (difference.Storage?.HeapTableStorageDifference?.LoggingDifferent == true)
            {
                if ((difference.ObjectInSource.Storage as IHeapTableStorage)?.Logging is bool logging)
                {
                    sw.AppendLine();
                    sw.Append(logging ? "LOGGING" : "NOLOGGING");
                }
            }

            if (difference.CompressionDifferent || difference.CompressForDifferent)
            {
                sw.AppendLine();
                Scripters.MViews.MaterializedViewScripter.AddCompressionClause(difference.ObjectInSource, sw, true);
            }

            // This step depends only on the target's version, not on a difference flag. The line
            // break is written even when the in-memory scripter adds nothing, which GetSql's
            // whitespace check tolerates.
            if (difference.ObjectInTarget.Database.DatabaseVersion.SupportsColumnLevelInMemory())
            {
                sw.AppendLine();
                InMemoryClauseScripter.AppendAlterInMemoryClause(sw, difference);
            }

            if (difference.EvaluationEditionDifferent && difference.ObjectInTarget.Database.DatabaseVersion >= DatabaseVersion.TwelveC)
            {
                //UNUSABLE | EVALUATE USING [ CURRENT | [NULL] EDITION ]
                sw.AppendLine();
                sw.Append("EVALUATE USING ");
                // A source with no evaluation edition is written as NULL EDITION.
                if (difference.ObjectInSource.EvaluationEdition == null)
                {
                    sw.Append("NULL EDITION");
                }
                else
                {
                    sw.Append($"EDITION {difference.ObjectInSource.EvaluationEdition.QualifyName()}");
                }                
            }

            // A null edition writes no UNUSABLE BEFORE clause.
            if (targetAllowsUnusableBefore && difference.ObjectInSource.UnusableBefore != null)
            {
                sw.AppendLine();
                sw.Append("UNUSABLE BEFORE ");
                sw.Append($"EDITION {difference.ObjectInSource.UnusableBefore.QualifyName()}");
            }

            // Unlike UNUSABLE BEFORE above, a null source value here is written as NULL EDITION.
            if (targetAllowsUnusableBeginningWith)
            {
                sw.AppendLine();
                sw.Append("UNUSABLE BEGINNING WITH ");
                if (difference.ObjectInSource.UnusableBeginningWith == null)
                {
                    sw.Append("NULL EDITION");
                }
                else
                {
                    sw.Append($"EDITION {difference.ObjectInSource.UnusableBeginningWith.QualifyName()}");
                }
            }

            // SET PARTITIONING is written only for targets at 12cR2 or later, and only when the
            // source storage is partitioned heap storage with a non-null IsAutomatic.
            var partitionedStorageDifference = difference.Storage?.PartitionedHeapTableStorageDifference;
            if (partitionedStorageDifference != null &&
                partitionedStorageDifference.IsAutomaticDifferent &&
                difference.ObjectInTarget.Database.DatabaseVersion >= DatabaseVersion.TwelveC2)
            {
                if ((difference.ObjectInSource.Storage as IPartitionedHeapTableStorage)?.IsAutomatic is bool isautomatic)
                {
                    sw.AppendLine();
                    sw.Append($"SET PARTITIONING {(isautomatic ? "AUTOMATIC" : "MANUAL")}");
                }
            }

            return sw.ToString();
        }

    }
}
