/*
 * Builds Oracle CREATE INDEX and ALTER INDEX text for an index model. It maps schema and table
 * names through the script information, and the option flags and target database version decide
 * which clauses appear. Creation text is written in a fixed order into one StringWriter: the
 * header, the column list or cluster target, an optional FROM/WHERE join section, the storage and
 * parallel properties, then UNUSABLE. The public GetCreationSql picks the index name and the
 * mapped parent name, then hands the writing to the internal overload.
 */
using System;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class IndexScripter
    {
        public static RegionCollection ScriptObject(IIndex i, IScriptInformation scriptInfo)
        {
            // The result always includes storage and never counts as constraint-backed, and the
            // statement gets its terminating semicolon here.
            return new RegionCollection { new Region(RegionNames.ObjectCreation, GetCreationSql(i, false, true, scriptInfo) + ";") };
        }

        public static string GetCreationSql(IIndex i, bool constraint, bool includeStorage, IScriptInformation scriptinfo)
        {
            StringWriter creation = new StringWriter();
            string indexSchema = scriptinfo.GetMappedSchema(i);
            // When the script information asks for a generated name for this index's mapped FQN, a
            // temporary name from NameGenerator replaces the real one. The schema stays mapped
            // either way.
            var indexName = scriptinfo.UseGeneratedNameForIndex(scriptinfo.GetMappedFQN(i))
                            ? NameGenerator.GenerateTempName()
                            : i.Name;
            GetCreationSql(creation, scriptinfo.GetMappedFQN(i.Parent), indexSchema, indexName, i, constraint, includeStorage, scriptinfo);
            return creation.ToString();
        }

        internal static void GetCreationSql(StringWriter sw, string parentFqn, string indexSchema, string indexName, IIndex i, bool constraint, bool includeStorage, IScriptInformation scriptinfo)
        {
            sw.Append("CREATE ");

            // UNIQUE wins over BITMAP, so a unique index never gets the BITMAP keyword even when
            // that flag is set.
            if (i.Unique)
            {
                sw.Append("UNIQUE ");
            }
            else if (IsFlagSet(i, RelationalIndexType.Bitmap))
            {
                sw.Append("BITMAP ");
            }

            sw.Append("INDEX ");
            sw.Append(scriptinfo.GetMappedFQN(indexSchema, indexName));
            sw.Append(" ON ");

            // A cluster index names only the cluster after ON and has no column list.
            if (IsFlagSet(i, RelationalIndexType.Cluster))
            {
                sw.Append("CLUSTER ");
                sw.Append(parentFqn);
            }
            else
            {
                sw.Append(parentFqn);
                sw.Append('(');

                // Without joined columns, each entry renders as a plain column, as "NULL" when it
                // has no column, or as an expression passed through SchemaMapObjectText. DESC is
                // appended only for Order.DESC.
                if (null == i.JoinedColumns || i.JoinedColumns.Count == 0)
                {
                    sw.AppendList(i.Columns,
                                  p =>
                                    {
                                        string colName;
                                        if (null == p.Item1.Column)
                                        {
                                            colName = "NULL";
                                        }
                                        else 
                                        {
                                            colName = (p.Item1.Expression
                                                ? SchemaMapObjectScripter.SchemaMapObjectText(p.Item1.Column, scriptinfo, i, p.Item1.Expression)
                                                : p.Item1.Column.QualifyName());
                                        }

                                        return colName + (p.Item2 == Order.DESC 
                                            ? " DESC" 
                                            : string.Empty);
                                    }
                        );
                }
                else
                {
                    // With joined columns, each key column is prefixed with its own schema.table,
                    // because it may come from a table other than the parent. The whole piece,
                    // DESC included, goes through SchemaMapObjectText.
                    sw.AppendList(i.Columns, p => SchemaMapObjectScripter.SchemaMapObjectText(PrepareSource(p.Item1.Schema, p.Item1.Name) + "." +
                                                                p.Item1.Column.QualifyName() + (p.Item2 == Order.DESC
                                                                    ? " DESC"
                                                                    : string.Empty), scriptinfo, i));
                }
                sw.Append(')');
            }

            // Ends the header line, so the join section or the properties start on a new line.
            sw.AppendLine();

            // We are writing the relational join part of the index if we have joined columns
            if (null != i.JoinedColumns && i.JoinedColumns.Count > 0)
            {
                // The set keeps each (mapped schema, table) pair once, so a table used in several
                // join conditions appears only once in the FROM list. For example, joins A=B and
                // A=C give FROM A, B, C.
                var tableNames = new Set<Tuple<string, string>>();

                foreach (var col in i.JoinedColumns)
                {
                    tableNames.AddIfNotExists(Tuple.Create(scriptinfo.GetMappedSchema(col.Item1.Schema), col.Item1.Name));
                    tableNames.AddIfNotExists(Tuple.Create(scriptinfo.GetMappedSchema(col.Item2.Schema), col.Item2.Name));
                }

                sw.Append("FROM ");
                sw.AppendList(tableNames, t => SchemaMapObjectScripter.SchemaMapObjectText(PrepareSource(t.Item1, t.Item2), scriptinfo, i));
                sw.AppendLine();
                sw.Append("WHERE ");

                // Each join condition goes on its own line, and every one after the first is
                // prefixed with "    AND ".
                for (int index = 0; index < i.JoinedColumns.Count; index++)
                {
                    if (index != 0)
                    {
                        sw.Append("    AND ");
                    }

                    var joinedCols = i.JoinedColumns[index];
                    sw.Append(SchemaMapObjectScripter.SchemaMapObjectText(PrepareSource(joinedCols.Item1.Schema, joinedCols.Item1.Name), scriptinfo, i));
                    sw.Append('.');
                    sw.Append(joinedCols.Item1.Column.QualifyName());
                    sw.Append(" = ");
                    sw.Append(SchemaMapObjectScripter.SchemaMapObjectText(PrepareSource(joinedCols.Item2.Schema, joinedCols.Item2.Name), scriptinfo, i));
                    sw.Append('.');
                    sw.Append(joinedCols.Item2.Column.QualifyName());
                    sw.AppendLine();
                }
            }

            // UNUSABLE is appended after the properties, so it follows their trimmed end.
            GetIndexPropertiesSql(sw, i, constraint, includeStorage, scriptinfo);

            if (i.Unusable)
            {
                sw.Append(" UNUSABLE");
            }
        }

        /// <summary>
        /// The dot is added only when the schema part is non-empty. An object without a schema
        /// therefore renders as just its qualified name.
        /// </summary>
        private static string PrepareSource(string left, string right)
        {
            return left.QualifyName() + (!string.IsNullOrEmpty(left) ? "." : string.Empty) + right.QualifyName();
        }

        internal static void GetIndexPropertiesSql(StringWriter sw, IIndex i, bool constraint, bool includeStorage, IScriptInformation scriptInfo)
        {
            // Domain indexes are matched by exact equality, while the other index kinds are tested
            // as flags.
            if (i.IndexType == RelationalIndexType.Domain)
            {
                GetDomainIndexProperties(sw, i, constraint, scriptInfo);
            }
            else
            {
                GetNormalIndexProperties(sw, i, constraint, includeStorage, scriptInfo);
            }

            // Both branches append clauses that end in a space. TrimEnd runs after either branch,
            // before the caller appends anything more.
            sw.TrimEnd();
        }

        private static void GetNormalIndexProperties(StringWriter sw, IIndex i, bool constraint, bool includeStorage,
            IScriptInformation scriptInfo)
        {
            if (IsFlagSet(i, RelationalIndexType.Reverse))
            {
                sw.Append("REVERSE ");
            }

            // INVISIBLE is written only for 11g or later targets, and only when the index is not
            // visible.
            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.ElevenG && !i.Visible)
            {
                sw.Append("INVISIBLE ");
            }

            if (scriptInfo.TargetDatabaseVersion >= DatabaseVersion.TwelveC)
            {
                // INDEXING is written only for 12c or later targets, when partition-storage
                // scripting is enabled and the index is not fully indexed. The enum value is
                // formatted by name, so a non-Full value gives "INDEXING <name> ".
                if (scriptInfo.Options.HasStorageOption(Option.IncludeStoragePartitioning) && i.Indexing != Indexing.Full)
                {
                    sw.Append(string.Format("INDEXING {0} ", i.Indexing));
                }
            }

            var table = i.Parent as ITable;
            bool isTemporaryTable = table != null && table.Temporary;

            // The single & evaluates both operands, then binds tighter than &&. The effect is (any
            // storage option and includeStorage) and not a temporary table. Indexes on temporary
            // tables get no storage clause.
            if (scriptInfo.Options.HasAnyStorageOption() & includeStorage && !isTemporaryTable)
            {
                // Partitioned storage gets its storage clause plus its partition definitions. Any
                // other storage goes through the plain index storage scripter.
                var storage = i.Storage as IPartitionedIndexStorage;
                if (storage != null)
                {
                    var storageOptions = new CreateIndexPartitionedStorage(storage, scriptInfo.TargetDatabaseVersion);
                    PartitionedStorageScripter.AppendStorageSqlForPartitionedStorage(sw, scriptInfo, storageOptions);
                    PartitionedStorageScripter.AppendIndexPartitionDefinitions(sw, scriptInfo, storage, i, "");
                }
                else
                {
                    var storageOptions = new CreateIndexStorage(i.Storage, scriptInfo.TargetDatabaseVersion);
                    StorageScripter.AppendStorageSqlForIndex(sw, scriptInfo, storageOptions);
                }

                sw.Append(' ');
            }

            // The parallel clause is left out for constraint-backed indexes and whenever the
            // IgnoreParallel option is set. It is also omitted when it comes back blank.
            if (!constraint && !scriptInfo.Options[Option.IgnoreParallel])
            {
                var parallelClause = ParallelScripter.GetParallelClause(i.ParallelDegree, i.ParallelInstances, false);
                if (!string.IsNullOrWhiteSpace(parallelClause))
                {
                    sw.Append(parallelClause);
                }
            }
        }

        private static void GetDomainIndexProperties(StringWriter sw, IIndex i, bool constraint, IScriptInformation scriptInfo)
        {
            sw.Append("INDEXTYPE IS ");
            // The index type's schema and name are used as stored and are not passed through the
            // schema mapper.
            sw.Append(StringUtils.BuildFullyQualifiedName(i.DomainIndexTypeSchema, i.DomainIndexTypeName));

            if (!constraint && !scriptInfo.Options[Option.IgnoreParallel])
            {
                var parallelClause = ParallelScripter.GetParallelClause(i.ParallelDegree, i.ParallelInstances, false);
                if (!string.IsNullOrWhiteSpace(parallelClause))
                {
                    sw.AppendLine();
                    sw.Append(parallelClause);
                }
            }

            // PARAMETERS is written on its own line, with the stored parameter string placed
            // between single quotes as it is.
            if (!string.IsNullOrEmpty(i.DomainIndexParameters))
            {
                sw.AppendLine();
                sw.AppendFormat("PARAMETERS ('{0}')", i.DomainIndexParameters);
            }
        }

        private static bool IsFlagSet(IIndex index, RelationalIndexType flag)
        {
            // The check succeeds only when every bit of flag is present in the index type, so a
            // combined flag needs all of its parts.
            return (index.IndexType & flag) == flag;
        }

        public static string GetAlterParellelSql(IIndex index, IScriptInformation scriptInfo)
        {
            StringWriter creation = new StringWriter();
            creation.Append("ALTER INDEX ");
            creation.Append(scriptInfo.GetMappedFQN(index));
            creation.Append(' ');

            // The clause is appended without a blank check, unlike the creation path.
            creation.Append(ParallelScripter.GetParallelClause(index.ParallelDegree, index.ParallelInstances, false));
            creation.Append(';');

            return creation.ToString();
        }

        public static string GetAlterUnusableIndexSql(IIndex index, IScriptInformation scriptInfo)
        {
            return "ALTER INDEX " + scriptInfo.GetMappedFQN(index) + " UNUSABLE;";
        }
    }
}
