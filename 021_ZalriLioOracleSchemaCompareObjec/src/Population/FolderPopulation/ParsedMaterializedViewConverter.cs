/*
 * Parses a CREATE MATERIALIZED VIEW script and builds the matching MaterializedView object inside
 * a SchemaCompareDatabase. ParseAndConvert runs the SQL parser, then the private Convert fills in
 * the main properties, storage, columns, declared constraints and index constraints copied from a
 * master table. Convert also reads database.Tables and the database version, so the master tables
 * must be loaded before views for those index constraints to appear. The tables each view
 * references are written into the caller's dependency map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    using DbMaterializedView = ObjectModel.DatabaseObjects.MaterializedView;
    using DbColumn = ObjectModel.DatabaseObjects.Column;

    internal class ParsedMaterializedViewConverter
    {
        private readonly ICreateMaterializedViewStatement m_Statement;
        private readonly ISchemaCompareDatabase m_Database;

        private ParsedMaterializedViewConverter(ICreateMaterializedViewStatement statement)
        {
            m_Statement = statement;
        }

        /// <summary>
        /// The static entry point is the only way to create a converter, since the constructor is
        /// private.
        /// </summary>
        public static Interfaces.IMaterializedView ParseAndConvert(IFolderSchemaMapper schemaMapper, string fileContents,
                                                                   SchemaCompareDatabase database, IDictionary<ITableObject, 
                                                                   IEnumerable<IObjectName>> dependencies)
        {
            var statement = new SqlParser().ParseMaterializedView(fileContents);
            var converter = new ParsedMaterializedViewConverter(statement);
            var mView = converter.Convert(schemaMapper, database, fileContents);

            // The indexer overwrites any earlier entry for the same view object.
            dependencies[mView] = statement.ReferencedTables;            
            return mView;
        }

        private Interfaces.IMaterializedView Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string fileContents)
        {
            // Only the schema name goes through the folder schema mapper; the view name is used as
            // parsed.
            var materializedView = new DbMaterializedView(schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema), m_Statement.Name.Name, database)
            {
                Query = m_Statement.Query,
                Comment = m_Statement.MaterializedViewComment,
                DefaultIndex = !m_Statement.NoIndex, 
                BuildMode = m_Statement.BuildMode.ParseEnumValue<MaterializedViewBuildMode>(), 
                Updatable = m_Statement.Updatable, 
                Next = m_Statement.Next(fileContents), 
                StartWith = m_Statement.Start(fileContents), 
                RewriteEnabled = m_Statement.RewriteEnabled, 
                WithReducedPrecisions = m_Statement.ReducedPrecision, 
                TrustedConstraints = !m_Statement.EnforcedConstraints, 
                RefreshMode = m_Statement.RefreshMode.ParseEnumValue<MaterializedViewRefreshMode>(), 
                RefreshMethod = m_Statement.RefreshMethod.ParseEnumValue<MaterializedViewRefreshMethod>(), 
                RefreshKey = m_Statement.RefreshKey.ParseEnumValue<MaterializedViewRefreshKey>(),
                ParallelDegree = m_Statement.ParallelDegree,
                ParallelInstances = m_Statement.ParallelInstances,
                Cache = m_Statement.Cache,
                EvaluationEdition = m_Statement.EvaluationEdition,
                UnusableBefore = m_Statement.UnusableBefore, 
                UnusableBeginningWith = m_Statement.UnusableBeginningWith,
                IsSegmentDeferred = m_Statement.IsSegmentDeferred,
                Compression = m_Statement.Compression,
                CompressFor = m_Statement.CompressFor ?? false,
                InMemory = m_Statement.InMemory ?? false,
                InMemoryDuplicate = InMemoryDuplicate.Parse(m_Statement.InMemoryDuplicate),
                InMemoryPriority = InMemoryPriority.Parse(m_Statement.InMemoryPriority),
                InMemoryMemCompress = InMemoryMemCompress.Parse(m_Statement.InMemoryMemCompress),
                InMemoryDistribute = InMemoryDistribute.Parse(m_Statement.InMemoryDistribute)
            };

            // An index-organized view gets IndexOrganizedStorage; any other view gets heap
            // TableStorage.
            if (m_Statement.Iot ?? false)
            {
                materializedView.Storage = new IndexOrganizedStorage();
            }
            else
            {
                var tableStorage = new TableStorage();
                // CompressFor outranks Compression, so a view with both flags set gets
                // RowStoreAdvanced and not RowStoreBasic.
                if (materializedView.CompressFor)
                    tableStorage.CompressionLevel = Interfaces.Enums.CompressionLevel.RowStoreAdvanced;
                else if (materializedView.Compression)
                    tableStorage.CompressionLevel = Interfaces.Enums.CompressionLevel.RowStoreBasic;
                else
                    tableStorage.CompressionLevel = Interfaces.Enums.CompressionLevel.NoCompress;

                materializedView.Storage = tableStorage;
            }

            // Columns named in the in-memory column clauses are added first, numbered from 1 in
            // clause order.
            if (m_Statement.ColumnsInmem != null)
            {
                var index = 1;
                foreach (var columnInmem in m_Statement.ColumnsInmem)
                {
                    var materializedViewColumnConverter = new ParsedMaterializedViewColumnConverter(columnInmem, index++);
                    
                    // The comment is matched by exact, case-sensitive column name; a column
                    // without a comment gets an empty string.
                    var columnComment = m_Statement.ColumnComments.FirstOrDefault(
                            c => c.ColumnName == columnInmem.ColumnName);
                    // These start as the view-level settings and are replaced by the column's own
                    // in-memory clause when one is found.
                    bool inMemoryDefault = true;
                    bool inMemory = materializedView.InMemory;
                    InMemoryMemCompress memCompress = materializedView.InMemoryMemCompress;
                    
                    if (m_Statement.ColumnsInmem != null)
                    {
                        var explicitColumnInmemDef = m_Statement.ColumnsInmem.FirstOrDefault(c => c.ColumnName == columnInmem.ColumnName);

                        if (explicitColumnInmemDef != null)
                        {
                            inMemoryDefault = false;
                            inMemory = explicitColumnInmemDef.InMemory;
                            memCompress = InMemoryMemCompress.Parse(explicitColumnInmemDef.InmemoryMemcompress);
                        }
                    }
                    
                    var column = materializedViewColumnConverter.Convert(materializedView, columnComment == null ? string.Empty : columnComment.Comment, inMemoryDefault, inMemory, memCompress);

                    // A column goes into the list only when no equal column is already there.
                    if (!materializedView.Columns.Contains(column))
                        materializedView.Columns.Add(column);
                }
            }

            // Numbering starts again at 1 for the plain column list, so a column id here can be
            // the same as one given above.
            var i = 1;
            foreach (var column in m_Statement.Columns)
            {
                // Columns from the plain list always take the view-level in-memory settings and
                // are marked as defaults.
                var columnComment = m_Statement.ColumnComments.FirstOrDefault(c => c.ColumnName == column);

                var mvColumn = new DbColumn(materializedView, column, i++, null)
                {
                    Comment = columnComment == null ? string.Empty : columnComment.Comment,
                    UserGenerated = true,
                    InMemoryDefault = true,
                    InMemory = materializedView.InMemory,
                    InMemoryMemCompress = materializedView.InMemoryMemCompress
                };
                if (!materializedView.Columns.Contains(mvColumn))
                    materializedView.Columns.Add(mvColumn);
            }

            // Storage details are filled in after the columns exist and before constraints are
            // added.
            ConvertStorage(materializedView, fileContents);

            foreach (var constraint in m_Statement.Constraints)
            {
                if (constraint != null)
                {
                    var mvConstraintConverter = new ParsedConstraintConverter(constraint);
                    // Primary key and unique constraints become index constraints, and foreign
                    // keys become foreign key constraints; any other kind of constraint is
                    // skipped.
                    if (constraint.PrimaryKey || constraint.Unique)
                    {
                        materializedView.IndexConstraints.Add(mvConstraintConverter.
                            GetIndexConstraint(schemaRemapper, materializedView, fileContents, true));
                    }
                    else if (constraint.ForeignKey)
                        materializedView.ForeignKeyConstraints.Add(mvConstraintConverter.
                            GetForeignKeyConstraint(schemaRemapper, materializedView, fileContents));
                }
            }

            // Index constraints
            if (materializedView.RefreshKey != MaterializedViewRefreshKey.PrimaryKey 
                || m_Statement.NoIndex
                || m_Statement.ReferencedTables.Count() > 1
                || IgnoreConstraintIndex(m_Statement, materializedView, database))
            {
                return materializedView;
            }

            // If a table with the view's own schema and name exists and has no index constraints,
            // nothing is copied.
            if (database.Tables.Contains(materializedView.Schema, materializedView.Name) && database.Tables[materializedView.Schema, materializedView.Name].IndexConstraints.Count == 0)
            {
                return materializedView;
            }

            foreach (var referencedObject in m_Statement.ReferencedTables)
            {
                // MasterOwner keeps the schema as written, which can be empty, while the lookup
                // below falls back to the view's schema.
                materializedView.MasterOwner = referencedObject.Schema;
                materializedView.MasterName = referencedObject.Name;

                var schema = !String.IsNullOrEmpty(referencedObject.Schema) ? referencedObject.Schema : materializedView.Schema;

                if (!database.Tables.Contains(schema, referencedObject.Name)) continue;
                // With IsDropConstraint set, the master is still recorded but none of its
                // constraints are copied.
                if(m_Statement.IsDropConstraint) continue;

                foreach (var indexConstraint in database.Tables[schema, referencedObject.Name].IndexConstraints)
                {
                    // Each copy keeps the master constraint's name and flags but belongs to the
                    // view.
                    var indexConstraintTmp = new IndexConstraint(materializedView, indexConstraint.Name)
                    {
                        PrimaryKey = indexConstraint.PrimaryKey,
                        SystemName = indexConstraint.SystemName,
                        Enabled = indexConstraint.Enabled,
                        Deferrable = indexConstraint.Deferrable,
                        Deferred = indexConstraint.Deferred,
                        Validated = indexConstraint.Validated,
                        Rely = indexConstraint.Rely
                    };

                    AddColumnsToIndexConstraint(indexConstraint, indexConstraintTmp);
                    materializedView.IndexConstraints.Add(indexConstraintTmp);
                }
            }

            return materializedView;
        }

        /// <summary>
        /// Returns true, meaning no index constraints should be copied, when a selected column is
        /// not found in the first referenced table known to the database. It also returns true when
        /// the database version is older than TwelveC and the query text contains more than one
        /// SELECT.
        /// </summary>
        private static bool IgnoreConstraintIndex(ICreateMaterializedViewStatement statment, Interfaces.IMaterializedView mv, SchemaCompareDatabase database)
        {
            // The select list is split on commas, and each item on spaces, so the first token of
            // each item is its column expression.
            var columns = PrepareColumnsString(mv.Query).Split(',')
                .Select(column => column.Split(' '));


            if (columns.Any(columnName => !IsTableWithColumns(columnName[0],
                mv.Schema, statment, database))) return true;

            // Counts the positions where the query text starts with "SELECT", which is a
            // case-sensitive count of its occurrences.
            var selectsNumber = mv.Query.Select((_, i) => mv.Query.Substring(i)).Count(sub => sub.StartsWith("SELECT"));

            return database.DatabaseVersion < DatabaseVersion.TwelveC && selectsNumber > 1;
        }

        /// <summary>
        /// Checks only the first referenced table that exists in the database and returns that
        /// table's answer. It returns true when no referenced table is found at all.
        /// </summary>
        private static bool IsTableWithColumns(string columnName, string schema,
            ICreateMaterializedViewStatement statment, SchemaCompareDatabase database)
        {
            foreach (var referencedObject in statment.ReferencedTables)
            {
                var schemaName = !string.IsNullOrEmpty(referencedObject.Schema) ? referencedObject.Schema : schema;

                if (database.Tables.Contains(schemaName, referencedObject.Name))
                {
                    return IsColumnInTable(schemaName, referencedObject.Name, columnName, database);
                }
            }

            return true;
        }

        /// <summary>
        /// Example: "a.\"ID\"" becomes "id", which is then compared exactly with each column's
        /// FullyQualifiedName.
        /// </summary>
        private static bool IsColumnInTable(string schema, string tableName, string columnName, SchemaCompareDatabase database)
        {
            columnName = PrepareColumnNames(columnName);

            return database.Tables[schema, tableName].Columns
                .Any(columnTable => columnTable.FullyQualifiedName == columnName);
        }

        private static string PrepareColumnNames(string columnName)
        {
            // Drops everything up to and including the first dot, and removes double quotes,
            // before the text is lower-cased and trimmed.
            if (columnName.Contains("."))
                columnName = columnName.Substring(columnName.IndexOf(".", StringComparison.Ordinal) + 1).Replace("\"", "");
            return columnName.ToLower().Trim();
        }

        /// <summary>
        /// Keeps the text between SELECT and FROM. Example: "SELECT a.ID, NAME FROM t" ends at the
        /// character before FROM, giving "SELECT a.ID, NAME"; skipping seven characters gives
        /// "a.ID, NAME", which is then joined as "a.ID,NAME".
        /// </summary>
        private static string PrepareColumnsString(string columnsString)
        {
            var columnsStr = columnsString.Substring(0, columnsString.IndexOf("FROM", StringComparison.OrdinalIgnoreCase) - 1);
            return columnsStr.Substring(columnsStr.IndexOf("SELECT", StringComparison.OrdinalIgnoreCase) + 7)
                .Replace(", ", ",");
        }

        private void ConvertStorage(TableStoredObject mview, string fileContents)
        {
            var columnProperties = m_Statement?.Properties?.ColumnProperties;
            var tableHasLOBStorage = false;
            var physicalProperties = m_Statement?.PhysicalProperties;
            PartitionedStorage partitionedStorage = null;
            if (m_Statement?.Properties != null && physicalProperties != null)
            {
                // The flag named for LOB storage is set when the statement lists any partitions,
                // and it is passed on to PopulateHeapStorage.
                tableHasLOBStorage = m_Statement.Properties.Partitions.Any();

                // Partitioned storage is built only when one of the five partitioning kinds is
                // present.
                if (m_Statement.Properties.ListPartitions ||
                    m_Statement.Properties.RangePartitions ||
                    m_Statement.Properties.HashPartitions ||
                    m_Statement.Properties.SystemPartitioning ||
                    m_Statement.Properties.ReferencePartitioning)
                {
                    partitionedStorage = new PopulatePartitionsStorage(mview, m_Statement.Properties, physicalProperties, fileContents).PopulatePartitions();
                }
            }

            // Without physical properties no segment or column storage is filled in; partitioned
            // storage built above is kept only inside PopulatePartitionsStorage.
            if (physicalProperties == null)
                return;

            // Get the object containing the Segment Storage Details for the table or IOT
            SegmentStorage segmentStorage = null;
            // A heap view's storage is itself the segment storage, while an index-organized view
            // keeps it in the IndexStorage of its IOT storage; other organizations leave it null.
            switch (mview.TableOrganization)
            {
                case TableOrganization.Heap:
                    segmentStorage = (SegmentStorage)mview.Storage;
                    break;
                case TableOrganization.Index:
                    segmentStorage = (SegmentStorage)((IndexOrganizedStorage)mview.Storage).IndexStorage;
                    break;
            }

            // populate the information
            if (segmentStorage != null)
                PartitionedStorageHelper.PopulateHeapStorage(false, segmentStorage, physicalProperties, tableHasLOBStorage);
            if (columnProperties != null)
            {
                // Column storage goes onto the partitioned storage when there is one and otherwise
                // onto the segment storage.
                PartitionedStorageHelper.PopulateColumnStorage(partitionedStorage ?? segmentStorage, columnProperties, false, mview.Database.DatabaseVersion);
                PartitionedStorageHelper.PopulateNestedTableProperties(mview, columnProperties);
                PartitionedStorageHelper.SortOutPartitionTablespaces(partitionedStorage);
            }
        }

        /// <summary>
        /// When the view has columns and the master constraint has two or more columns, the
        /// master's column objects are added unchanged. Otherwise each master column is replaced by
        /// the view's first column, so a single-column primary key maps to the view's first column.
        /// </summary>
        private void AddColumnsToIndexConstraint(IIndexConstraint indexConstraint, IndexConstraint indexConstraintTmp)
        {
            foreach (var column in indexConstraint.Columns)
            {
                indexConstraintTmp.Columns.Add((m_Statement.Columns.Any() && indexConstraint.Columns.Count >= 2) ? column : m_Statement.Columns.First());
            }
        }
    }
}
