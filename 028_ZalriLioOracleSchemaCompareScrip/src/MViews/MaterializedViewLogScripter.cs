/*
 * Produces the CREATE MATERIALIZED VIEW LOG script for a log, as one ObjectCreation region.
 * GetMViewLogBodyText writes clauses in a fixed order: storage when any storage option is set,
 * then parallel, WITH, INCLUDING NEW VALUES, PURGE for 12c and later targets, FOR REFRESH, and
 * finally a semicolon. The public helpers take optional flags, so other code can write the ALTER
 * forms with them: ADD instead of WITH, an explicit parallel clause, and PURGE IMMEDIATE
 * SYNCHRONOUS. Before the storage clause is scripted, the heap compression level is cleared on the
 * log's storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters.Clauses;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.MViews
{
    public static class MaterializedViewLogScripter
    {
        public static RegionCollection ScriptObject(IMaterializedViewLog materializedViewLog, IScriptInformation scriptInfo)
        {
            return new RegionCollection { MViewLogBodyRegion(materializedViewLog, scriptInfo) };
        }

        private static Region MViewLogBodyRegion(IMaterializedViewLog materializedViewLog, IScriptInformation scriptInfo)
        {
            return new Region(RegionNames.ObjectCreation, GetMViewLogBodyText(materializedViewLog, scriptInfo));
        }

        private static string GetMViewLogBodyText(IMaterializedViewLog materializedViewLog, IScriptInformation scriptInfo)
        {
            StringWriter sw = new StringWriter();
            sw.Append("CREATE MATERIALIZED VIEW LOG ON ");
            sw.Append(scriptInfo.GetMappedFQN(materializedViewLog.Schema, materializedViewLog.Name));
            // The indent is raised once and never lowered, so every clause after a line break sits
            // one level under the CREATE line.
            sw.Indent++;

            if (scriptInfo.Options.HasAnyStorageOption())
            {
                // This runs before the storage clause is built, so that clause is produced with no
                // compression level. The change is made on the log's own storage object.
                PreventFromAddingCompression(materializedViewLog.Storage);
                var storageScripter = new StoragePropertiesScripter(materializedViewLog, scriptInfo);

                // The storage text is appended directly, with no separator added here.
                sw.Append(StorageScripter.GetStorageSql(scriptInfo, materializedViewLog.Storage, scriptInfo.TargetDatabaseVersion,
                    storageScripter));
            }

            if (!scriptInfo.Options[Option.IgnoreParallel])
            {
                // The parallel clause goes on the current line after a space, in non-explicit
                // mode.
                AppendParallelClause(sw, materializedViewLog);
            }

            AppendWithClause(sw, materializedViewLog);
            AppendIncludingNewValuesClause(sw, materializedViewLog);

            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                AppendPurgeClause(sw, materializedViewLog);
            }

            AppendForRefreshClause(sw, materializedViewLog);

            sw.Append(';');

            return sw.ToString();
        }

        private static void PreventFromAddingCompression(IDatabaseObjectStorage storage)
        {
            if (storage is IHeapTableStorage heap)
            {
                // Oracle cannot create a MView log while also providing compression clause
                heap.CompressionLevel = null;
            }
        }

        public static void AppendIncludingNewValuesClause(StringWriter sw, IMaterializedViewLog materializedViewLog)
        {
            // A null or false value writes nothing; only true writes the clause.
            if (materializedViewLog.IncludeNewValues.HasValue)
            {
                if (materializedViewLog.IncludeNewValues.Value)
                {
                    sw.AppendLine();
                    sw.Append("INCLUDING NEW VALUES");
                }
            }
        }

        public static void AppendPurgeClause(StringWriter sw, IMaterializedViewLog materializedViewLog, bool forAlter = false)
        {
            // Asynchronous purge takes precedence over deferred purge. In alter mode, when neither
            // flag is set, synchronous immediate purge is written instead of nothing.
            if (materializedViewLog.PurgeDeferred || materializedViewLog.PurgeAsync)
            {
                sw.AppendLine();
                sw.Append("PURGE");
                if (materializedViewLog.PurgeAsync)
                {
                    sw.Append(" IMMEDIATE ASYNCHRONOUS");
                }
                else
                {
                    if (!string.IsNullOrEmpty(materializedViewLog.PurgeStart))
                    {
                        sw.Append(" START WITH ");
                        sw.Append(materializedViewLog.PurgeStart);
                    }
                    if (!string.IsNullOrEmpty(materializedViewLog.PurgeInterval))
                    {
                        // An interval such as "sysdate + INTERVAL '1' DAY" becomes " REPEAT
                        // INTERVAL '1' DAY"; any other text, such as "sysdate + 1", becomes " NEXT
                        // sysdate + 1".
                        if (materializedViewLog.PurgeInterval.StartsWith("sysdate + INTERVAL", StringComparison.OrdinalIgnoreCase))
                        {
                            sw.Append(" REPEAT ");
                            sw.Append(materializedViewLog.PurgeInterval.Replace("sysdate + ", ""));
                        }
                        else
                        {
                            sw.Append(" NEXT ");
                            sw.Append(materializedViewLog.PurgeInterval);
                        }
                    }
                }
            }
            else if (forAlter)
            {
                sw.AppendLine();
                sw.Append("PURGE IMMEDIATE SYNCHRONOUS");
            }
        }

        public static void AppendWithClause(StringWriter sw, IMaterializedViewLog materializedViewLog, bool alter = false)
        {
            var withSettings = GetWithSettings(materializedViewLog);
            if (!withSettings.Any())
                return;

            // When the only setting is PRIMARY KEY and no columns are listed, nothing is written.
            // With columns A and B, the output is "WITH PRIMARY KEY (A, B)".
            if (withSettings.Count == 1 && withSettings.Contains("PRIMARY KEY") && !materializedViewLog.Columns.Any())
                return;

            sw.AppendLine();
            string clause = alter ? "ADD" : "WITH";
            // Doubled braces survive the interpolation as "{0}", which AppendFormat then fills
            // with the comma-joined settings.
            sw.AppendFormat($"{clause} {{0}}", string.Join(", ", withSettings));
            AppendColumns(sw, materializedViewLog);
        }

        private static void AppendColumns(StringWriter sw, IMaterializedViewLog materializedViewLog)
        {
            if (materializedViewLog.Columns.Count > 0)
            {
                var columns = materializedViewLog.Columns.ToArray();
                sw.Append(" (");
                // A column with a null name is written as an empty string, so the separators still
                // line up.
                sw.Append(columns[0].Name ?? "");
                for (int i = 1; i < columns.Length; i++)
                {
                    sw.Append(", ");
                    sw.Append(columns[i].Name ?? "");
                }
                sw.Append(")");
            }
        }

        public static void AppendParallelClause(StringWriter sw, IMaterializedViewLog materializedViewLog, bool beExplicit = false)
        {
            var parallelClause = ParallelScripter
                .GetParallelClause(materializedViewLog.ParallelDegree, materializedViewLog.ParallelInstances, beExplicit);
            if (!string.IsNullOrWhiteSpace(parallelClause))
            {
                sw.Append(' ');
                sw.Append(parallelClause);
            }
        }

        private static void AppendForRefreshClause(StringWriter sw, IMaterializedViewLog materializedViewLog)
        {
            var refreshMode = materializedViewLog.RefreshMode;
            // Fast refresh writes no clause. Other modes use the upper-cased enum name, for
            // example "FOR SYNCHRONOUS REFRESH USING <staging log>".
            if (refreshMode == RefreshMode.Fast)
                return;

            sw.AppendLine();
            sw.AppendFormat("FOR {0} REFRESH", refreshMode.ToString().ToUpper());

            if (refreshMode == RefreshMode.Synchronous)
            {
                sw.AppendFormat(" USING {0}", materializedViewLog.RefreshModeStagingLog);
            }
        }

        /// <summary>
        /// The settings come out in a fixed order: PRIMARY KEY, ROWID, OBJECT ID, SEQUENCE, COMMIT
        /// SCN. Null or false flags are skipped, so the list is empty when none is true.
        /// </summary>
        public static List<string> GetWithSettings(IMaterializedViewLog materializedViewLog)
        {
            var withSettings = new List<string>();
            if (materializedViewLog.PrimaryKey.HasValue)
            {
                if (materializedViewLog.PrimaryKey.Value)
                {
                    withSettings.Add("PRIMARY KEY");
                }
            }

            if (materializedViewLog.RowID.HasValue)
            {
                if (materializedViewLog.RowID.Value)
                {
                    withSettings.Add("ROWID");
                }
            }

            if (materializedViewLog.ObjectID.HasValue)
            {
                if (materializedViewLog.ObjectID.Value)
                {
                    withSettings.Add("OBJECT ID");
                }
            }

            if (materializedViewLog.Sequence.HasValue)
            {
                if (materializedViewLog.Sequence.Value)
                {
                    withSettings.Add("SEQUENCE");
                }
            }

            if (materializedViewLog.CommitScn.HasValue)
            {
                if (materializedViewLog.CommitScn.Value)
                {
                    withSettings.Add("COMMIT SCN");
                }
            }
            return withSettings;
        }
    }
}
