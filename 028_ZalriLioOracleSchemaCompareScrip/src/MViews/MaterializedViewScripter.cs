/*
 * Generates the DDL for a materialized view as an ordered RegionCollection. The collection holds
 * an optional if-exists drop block, the CREATE statement, the constraint ALTERs and the COMMENT
 * statements, and any region with no content is left out. GetMViewBodyText builds the CREATE text
 * clause by clause. It follows either the prebuilt path or the physical-properties path, then adds
 * the refresh, edition and query-rewrite clauses, and finally the schema-mapped query. The target
 * database version and the script options in IScriptInformation decide which clauses appear.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters.MViews
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZalriLio.Oracle.Common;
    using ObjectModel;
    using ObjectModel.DatabaseObjects;
    using ObjectModel.Interfaces;
    using Scripters.Clauses;
    using ZalriLio.Oracle.Utils;

    public static class MaterializedViewScripter
    {
        public static RegionCollection ScriptObject(IMaterializedView mview, IScriptInformation scriptInfo)
        {
            // Returns an empty string when the if-exists option is off, which leaves the block
            // region without statements so that it is never added.
            var scriptIfExistsThenDrop = AppendScriptIfExistThenDropForMaterializedView(scriptInfo, mview);

            var blockIfExistsRegion = new Region(RegionNames.BlockPLSQLIfObjectExists);
            if (scriptIfExistsThenDrop.Length > 0)
            {
                blockIfExistsRegion.AddStatement(scriptIfExistsThenDrop);
            }

            // The creation region is always present, and the constraint and comment regions are
            // added after it only when they have content.
            var resultRegionCollection = new RegionCollection {MViewBodyRegion(mview, scriptInfo)};

            var constraints = GetMaterializedViewConstraints(mview, scriptInfo);
            if (constraints.Length > 0)
            {
                resultRegionCollection.Add(new Region(RegionNames.Constraints, constraints));
            }

            var commentRegion = new Region(RegionNames.Comments);
            foreach (var comment in GetComments(mview, scriptInfo))
            {
                commentRegion.AddStatement(comment);
            }
            if (commentRegion.StatementCount > 0)
            {
                resultRegionCollection.Add(commentRegion);
            }

            if (blockIfExistsRegion.StatementCount > 0)
            {
                // Inserted at the front after the other regions are built, so the existence check
                // and drop run before the CREATE.
                resultRegionCollection.Insert(0, blockIfExistsRegion);
            }

            return resultRegionCollection;
        }

        public static RegionCollection ScriptAllocateExtent(IMaterializedView mview, IScriptInformation scriptInfo)
        {
            // Produces a single ALTER ... ALLOCATE EXTENT statement for the mapped fully qualified
            // name, with no other regions.
            return new RegionCollection
            {
                new Region(
                    RegionNames.ObjectCreation, 
                    "ALTER MATERIALIZED VIEW " + scriptInfo.GetMappedFQN(mview.Schema, mview.Name) + " ALLOCATE EXTENT;"
                )
            };
        }

        private static IEnumerable<string> GetComments(IMaterializedView mview, IScriptInformation scriptInfo)
        {
            if (!string.IsNullOrEmpty(mview.Comment))
            {
                // Single quotes are doubled so that the comment stays one SQL string literal: it's
                // becomes 'it''s'.
                yield return string.Format("COMMENT ON MATERIALIZED VIEW {0} IS '{1}';", scriptInfo.GetMappedFQN(mview), mview.Comment.Replace("'", "''"));
            }
            // Column comments are yielded in column order after the view's own comment, and
            // columns with empty comments are skipped.
            foreach (var column in mview.Columns)
            {
                if (!string.IsNullOrEmpty(column.Comment))
                {
                    yield return string.Format("COMMENT ON COLUMN {0} IS '{1}';", scriptInfo.GetMappedFQN(column), column.Comment.Replace("'", "''"));
                }
            }
        }

        private static Region MViewBodyRegion(IMaterializedView mview, IScriptInformation scriptInfo)
        {
            return new Region(RegionNames.ObjectCreation, GetMViewBodyText(mview, scriptInfo));
        }

        private static string GetMViewBodyText(IMaterializedView mview, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();

            sw.Append("CREATE MATERIALIZED VIEW ");
            sw.Append(scriptInfo.GetMappedFQN(mview.Schema, mview.Name));

            // The column list excludes hidden columns, while the check above counts all columns.
            if (mview.Columns.Count > 0)
            {
                sw.Append(" (");
                sw.AppendList(mview.Columns.Where(c => !c.Hidden), c => c.Name.QualifyName());
                sw.Append(')');
            }

            // A prebuilt view gets only the ON PREBUILT TABLE clause. The physical, storage,
            // partition, cache, parallel and BUILD DEFERRED clauses are written only for the other
            // build modes.
            if (mview.BuildMode == MaterializedViewBuildMode.Prebuilt)
            {
                AddPrebuiltWay(mview, sw);
            }
            else
            {
                AddPhysicalPropertiesClause(mview, scriptInfo, sw);
                AddMaterializedViewProps(mview, scriptInfo, sw);
            }

            if (!mview.DefaultIndex)
            {
                sw.AppendLine("USING NO INDEX");
            }

            var refreshStatement = GetRefreshStatement(mview);
            if (!string.IsNullOrWhiteSpace(refreshStatement))
            {
                sw.AppendLine(refreshStatement);
            }

            if (mview.Updatable)
            {
                sw.AppendLine("FOR UPDATE");
            }

            // Edition clauses are written only for a target of version 12c or later. The two
            // UNUSABLE clauses below are also empty for earlier targets.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                AppendEvaluateUsingClause(sw, mview);
            }

            var unusableBeforeClause = GetUnusableBeforeClause(mview, scriptInfo.TargetDatabaseVersion);
            var unusableBeginningWithClause = GetUnusableBeginningWithClause(mview, scriptInfo.TargetDatabaseVersion);
            // The rewrite clause is written when rewrite is enabled, and also when either UNUSABLE
            // clause is present. In that second case, with rewrite off, it reads DISABLE QUERY
            // REWRITE.
            if (mview.RewriteEnabled || !string.IsNullOrEmpty(unusableBeforeClause) || !string.IsNullOrEmpty(unusableBeginningWithClause))
            {
                sw.Append(mview.RewriteEnabled ? "ENABLE" : "DISABLE");
                sw.Append(" QUERY REWRITE");
                sw.AppendLine();
            }

            // Each UNUSABLE clause already ends with a newline, or is empty, so both can be
            // appended unconditionally before AS.
            sw.Append(unusableBeforeClause);
            sw.Append(unusableBeginningWithClause);

            sw.Append("AS ");

            // The query is trimmed before mapping, so leading and trailing whitespace does not
            // reach the AS clause or the last-line comment check below.
            var mappedQuery = SchemaMapObjectScripter.SchemaMapObjectText(mview.Query.Trim(), scriptInfo, mview, false, null, false);
            sw.Append(mappedQuery);
            var lastNewlinePos = mappedQuery.LastIndexOf('\n');
            // A trailing "--" comment on the query's last line would swallow the closing
            // semicolon, so the terminator goes on a new line in that case; a query with no
            // newline is checked as a whole.
            if (mappedQuery.Substring(lastNewlinePos + 1).Trim().Contains("--"))
            {
                sw.AppendLine();
            }
            sw.Append(';');

            return sw.ToString();
        }

        private static void AddInmemoryClause(IScriptInformation scriptInfo, IMaterializedView mview, StringWriter sw)
        {
            // The in-memory clause needs both target version support and the view's InMemory flag.
            // Without them, a newline is written instead, so the next clause starts on a new line.
            if (scriptInfo.TargetDatabaseVersion.SupportsColumnLevelInMemory() && mview.InMemory)
            {
                InMemoryClauseScripter.AppendCreateInMemoryClause(sw, mview);
                sw.Append(" ");
            }
            else
            {
                sw.AppendLine();
            }
        }

        public static void AddCompressionClause(IMaterializedView mview, StringWriter sw, bool forAlter = false)
        {
            // A creation script writes nothing for an uncompressed view, while forAlter forces an
            // explicit clause. CompressFor takes precedence over plain Compression. For example,
            // with forAlter true and both flags false, the output is NOCOMPRESS.
            if (!mview.Compression && !forAlter)
            {
                return;
            }
            if (mview.CompressFor)
            {
                sw.AppendLine("ROW STORE COMPRESS ADVANCED ");
                return;
            }
            if (mview.Compression)
            {
                sw.AppendLine("COMPRESS ");
                return;
            }
            sw.AppendLine("NOCOMPRESS ");
        }

        private static void AddMaterializedViewProps(IMaterializedView mview, IScriptInformation scriptInfo, StringWriter sw)
        {
            // Partition definitions come first, ahead of CACHE, PARALLEL and BUILD DEFERRED, in
            // that fixed order.
            PartitionedStorageScripter.AppendTablePartitionDefinitions(sw, scriptInfo, mview, " ");

            if (mview.Cache)
            {
                sw.AppendLine("CACHE");
            }

            // Parallel settings are skipped entirely when the IgnoreParallel option is set, and an
            // empty parallel clause adds no line.
            if (!scriptInfo.Options[Option.IgnoreParallel])
            {
                var parallel = ParallelScripter.GetParallelClause(mview.ParallelDegree, mview.ParallelInstances);
                if (!string.IsNullOrEmpty(parallel))
                {
                    sw.AppendLine(parallel);
                }
            }

            if (mview.BuildMode == MaterializedViewBuildMode.Deferred)
            {
                sw.AppendLine("BUILD DEFERRED");
            }
        }

        private static void AddPhysicalPropertiesClause(
            IMaterializedView mview, 
            IScriptInformation scriptInfo,
            StringWriter sw)
        {
            // Segment creation is stated only for targets of 11g Release 2 or later and only when
            // the IncludeDeferredSegments option is on.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG2 && 
                scriptInfo.Options[Option.IncludeDeferredSegments])
            {
                sw.AppendLine();
                AddDeferredSegmentCreationClause(mview, sw);
            }
            // Any organization other than Heap is written as ORGANIZATION INDEX.
            if (mview.TableOrganization == TableOrganization.Heap)
            {
                sw.AppendLine();
                sw.Append("ORGANIZATION HEAP ");
            }
            else
            {
                sw.AppendLine();
                sw.Append("ORGANIZATION INDEX ");
            }

            // The storage clause is added only when at least one storage option is enabled, and it
            // is separated from ORGANIZATION by a space.
            if (scriptInfo.Options.HasAnyStorageOption() && mview.BuildMode != MaterializedViewBuildMode.Prebuilt)
            {
                var storagePropertiesScripter = new StoragePropertiesScripter(mview, scriptInfo);
                sw.Append(' ');
                sw.Append(StorageScripter.GetStorageSql(scriptInfo, mview.Storage, scriptInfo.TargetDatabaseVersion, storagePropertiesScripter));
            }

            AddInmemoryClause(scriptInfo, mview, sw);
        }

        private static void AddDeferredSegmentCreationClause(IMaterializedView mview, StringWriter sw)
        {
            sw.Append(mview.IsSegmentDeferred ? "SEGMENT CREATION DEFERRED " : "SEGMENT CREATION IMMEDIATE ");
        }

        private static void AppendEvaluateUsingClause(StringWriter sw, IMaterializedView mview)
        {
            if (mview.EvaluationEdition == null)
            {
                return;
            }

            sw.AppendFormat("EVALUATE USING EDITION {0}", mview.EvaluationEdition.QualifyName());
            sw.AppendLine();
        }

        private static string GetUnusableBeforeClause(IMaterializedView mview, DatabaseVersion databaseVersion)
        {
            if (databaseVersion < DatabaseVersion.TwelveC || mview.UnusableBefore == null)
            {
                return string.Empty;
            }

            return string.Format("UNUSABLE BEFORE EDITION {0}{1}", mview.UnusableBefore.QualifyName(), Environment.NewLine);
        }

        private static string GetUnusableBeginningWithClause(IMaterializedView mview, DatabaseVersion databaseVersion)
        {
            if (databaseVersion < DatabaseVersion.TwelveC || mview.UnusableBeginningWith == null)
            {
                return string.Empty;
            }

            return string.Format("UNUSABLE BEGINNING WITH EDITION {0}{1}", mview.UnusableBeginningWith.QualifyName(), Environment.NewLine);
        }

        private static void AddPrebuiltWay(IMaterializedView mview, StringWriter sw)
        {
            sw.AppendLine();
            sw.Append("ON PREBUILT TABLE");
            // The prebuilt clause starts and ends on its own line, so the following clauses begin
            // on a fresh line.
            if (mview.WithReducedPrecisions)
            {
                sw.Append(" WITH REDUCED PRECISION");
            }
            sw.AppendLine();
        }

        public static string GetRefreshStatement(IMaterializedView mview)
        {
            var sw = new StringWriter();

            // This combination returns empty so that no REFRESH clause is written: on-demand
            // refresh, primary-key key, FORCE method, no START WITH or NEXT, and no trusted
            // constraints.
            if (mview.RefreshMode == MaterializedViewRefreshMode.OnDemand &&
                mview.RefreshKey == MaterializedViewRefreshKey.PrimaryKey &&
                mview.RefreshMethod == MaterializedViewRefreshMethod.Force &&
                string.IsNullOrWhiteSpace(mview.Next) &&
                string.IsNullOrWhiteSpace(mview.StartWith) &&
                mview.TrustedConstraints == false)
            {
                return string.Empty;
            }

            // A NEVER method ignores the mode, the key and the schedule.
            if (mview.RefreshMethod == MaterializedViewRefreshMethod.Never)
            {
                sw.Append("NEVER REFRESH ");
                return sw.ToString();
            }

            // The nested switches use goto case to fall through, each level adding its own prefix.
            // For example, OnCommit, Rowid, Fast and a Next of SYSDATE+1 give "REFRESH ON COMMIT
            // WITH ROWID FAST NEXT SYSDATE+1 ". Enum values not listed throw
            // ArgumentOutOfRangeException.
            switch (mview.RefreshMode)
            {
                case MaterializedViewRefreshMode.OnCommit:
                    sw.Append("ON COMMIT ");
                    goto case MaterializedViewRefreshMode.OnDemand;
                case MaterializedViewRefreshMode.OnDemand:
                // The OnDemand and Never modes add no text of their own.
                case MaterializedViewRefreshMode.Never:
                    switch (mview.RefreshKey)
                    {
                        case MaterializedViewRefreshKey.Rowid:
                            sw.Append("WITH ROWID ");
                            goto case MaterializedViewRefreshKey.PrimaryKey;
                        case MaterializedViewRefreshKey.PrimaryKey:
                        case MaterializedViewRefreshKey.Aggregate:
                        case MaterializedViewRefreshKey.Complex:
                        case MaterializedViewRefreshKey.JoinView:
                            switch (mview.RefreshMethod)
                            {
                                case MaterializedViewRefreshMethod.Complete:
                                    sw.Append("COMPLETE ");
                                    goto case MaterializedViewRefreshMethod.Force;
                                case MaterializedViewRefreshMethod.Fast:
                                    sw.Append("FAST ");
                                    goto case MaterializedViewRefreshMethod.Force;
                                case MaterializedViewRefreshMethod.Force:
                                    if (!string.IsNullOrWhiteSpace(mview.StartWith))
                                    {
                                        sw.AppendFormat("START WITH {0} ", mview.StartWith);
                                    }
                                    if (!string.IsNullOrWhiteSpace(mview.Next))
                                    {
                                        sw.AppendFormat("NEXT {0} ", mview.Next);
                                    }
                                    if (mview.TrustedConstraints)
                                    {
                                        sw.Append("USING TRUSTED CONSTRAINTS");
                                    }
                                    // FORCE adds no keyword, so OnDemand, Aggregate and Force with
                                    // no schedule or trusted constraints leave the writer empty,
                                    // and the method returns an empty string rather than a bare
                                    // REFRESH.
                                    var refreshScript = sw.ToString();
                                    if (!string.IsNullOrWhiteSpace(refreshScript))
                                    {
                                        return string.Format("REFRESH {0}", refreshScript);
                                    }
                                    return string.Empty;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// An index constraint is skipped when its qualified name begins with "sys_c" or with a
        /// double quote.
        /// </summary>
        private static bool IgnoreIndexConstraint(IDatabaseObject indexConstraint)
        {
            var qualifiedName = indexConstraint.Name.QualifyName();
            return qualifiedName.StartsWith("sys_c") || qualifiedName.StartsWith("\"");
        }

        public static string GetMaterializedViewConstraints(IMaterializedView mv, IScriptInformation scriptInfo)
        {
            var constraintScriptOptions = new ConstraintScriptOptions(false);
            var sw = new StringWriter();
            foreach (var index in mv.IndexConstraints)
            {
                if (IgnoreIndexConstraint(index))
                {
                    continue;
                }

                // Primary-key index constraints are scripted only when NotPrimary is set.
                // Non-primary ones are scripted whenever they are not skipped.
                if (!index.PrimaryKey || mv.NotPrimary)
                {
                    sw.AppendLine(IndexConstraintScripter.GetAlterMaterializedViewConstraintSql(index, constraintScriptOptions, scriptInfo));
                }
            }

            foreach (var fk in mv.ForeignKeyConstraints)
            {
                sw.AppendLine(ForeignKeyConstraintScripter.GetAlterMaterializedViewConstraintSql(fk, constraintScriptOptions, scriptInfo));
            }

            // The owner and name are upper-cased before being compared with each table's schema
            // and name, to find the master table. A primary key copied from the master is added
            // only when three things hold: the master has a primary key that is not skipped, the
            // view has no primary-key index constraint of its own, and NotPrimary is false.
            foreach (var table in mv.Database.Tables)
            {
                if (mv.MasterOwner != null && mv.MasterOwner.ToUpper() == table.Schema && mv.MasterName.ToUpper() == table.Name)
                {
                    if (table.IndexConstraints.Any(x => x.PrimaryKey && !IgnoreIndexConstraint(x)))
                    {
                        if (!mv.IndexConstraints.Any(x => x.PrimaryKey) && !mv.NotPrimary)
                        {
                            sw.AppendLine(IndexConstraintScripter.GetAlterMaterializedViewConstraintSql(mv.Name, scriptInfo, table));
                        }
                    }
                }
            }

            // The final newline is removed so that the constraints region does not end with an
            // empty line, and an empty result leaves ScriptObject to omit the region.
            if (sw.Length > 0) { sw.RemoveLastNewline(); }

            return sw.ToString();
        }

        private static string AppendScriptIfExistThenDropForMaterializedView
            (IScriptInformation scriptInfo, IMaterializedView mview)
        {
            var sw = new StringWriter();

            // With the option off, an empty string is returned, and ScriptObject then drops the
            // empty block region.
            if (!scriptInfo.Options[Option.IncludeIfExistsCheckingOnDrop])
            {
                return sw.ToString();
            }

            // object type, object name, object owner
            string objectType = mview.GetObjectTypeName();
            string objectName = mview.Name;
            // The schema is mapped through scriptInfo, so the existence check targets the same
            // schema as the mapped CREATE statement.
            string objectSchema = scriptInfo.GetMappedSchema(mview.Schema);

            // script block
            sw.Append(StringUtils.GetIfExistsCheckScriptOnDrop(objectType, objectName, objectName, objectSchema));
            // The block is followed by a line holding only "/", which ends it as its own PL/SQL
            // unit before the CREATE region.
            sw.AppendLine();
            sw.AppendLine("/");

            return sw.ToString();
        }
    }
}
