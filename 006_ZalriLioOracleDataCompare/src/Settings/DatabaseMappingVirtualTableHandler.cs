/*
 * Builds a view of a live target database in which source tables missing from the target appear as
 * virtual tables with no data, under the mapped target schema. AddSourceTablesToTarget wraps the
 * target in DatabaseWithVirtualObjects and hands it a factory. GetVirtualObjects uses the schema
 * mapping to find the missing tables and copies each one with GetVirtualTable. It keeps only the
 * source indexes whose parent is one of those tables and copies the source triggers. The copies
 * carry the mapped schema name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using Column = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Column;
using Constraint = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Constraint<string>;
using DatabaseObjects = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;

namespace ZalriLio.Oracle.DataCompare.Settings
{
    public sealed class DatabaseMappingVirtualTableHandler : IDatabaseMappingVirtualTableHandler
    {
        public ISchemaCompareDatabase AddSourceTablesToTarget(ISchemaCompareDatabase source, ISchemaCompareDatabase target, IReadOnlyDictionary<string, string> schemaMapping)
        {
            // Only a live database can be wrapped; any other target is returned unchanged, with no
            // virtual objects added.
            if (!(target is ILiveDatabase targetDatabase)) return target;

            // The lambda builds the virtual objects from the ILiveDatabase that
            // DatabaseWithVirtualObjects passes in, and that database, not the original target,
            // becomes the owner of each virtual table and trigger.
            ISchemaCompareDatabase output = new DatabaseWithVirtualObjects(
                targetDatabase,
                virtualTarget => GetVirtualObjects(source, targetDatabase, schemaMapping, virtualTarget)
            );
            return output;
        }

        private static VirtualObjects GetVirtualObjects(
            ISchemaCompareDatabase source,
            ISchemaCompareDatabase target,
            IReadOnlyDictionary<string, string> schemaMapping,
            ILiveDatabase virtualTarget)
        {
            // Maps each target schema back to its source schema; ToDictionary throws if two source
            // schemas map to the same target schema.
            Dictionary<string, string> inverseSchemaMapping = schemaMapping.ToDictionary(x => x.Value, x => x.Key);

            // Target tables are keyed by their source-side qualified name so they can be matched
            // against source tables directly; each target table's schema must be a value in the
            // mapping or the indexer throws. Example: with DEV mapped to PROD, target table
            // PROD.ORDERS gives the key DEV.ORDERS.
            var targetTableLookup = new HashSet<string>(target.Tables.Select(x => inverseSchemaMapping[x.Schema] + "." + x.Name));

            // Continuing the example, source DEV.ORDERS is skipped, while DEV.ITEMS, which has no
            // match in the target, becomes virtual table PROD.ITEMS; the query is lazy and runs
            // only when enumerated.
            IEnumerable<ITable> virtualTables = source.Tables
                .Where(sourceTable => !targetTableLookup.Contains(sourceTable.Schema + "." + sourceTable.Name))
                .Select(sourceTable => GetVirtualTable(sourceTable, virtualTarget, schemaMapping[sourceTable.Schema]));

            // A source index is kept only when its parent table was made virtual: the virtual
            // table's target schema is mapped back and compared with the index parent's source
            // schema, along with the table name, so indexes on tables that already exist in the
            // target are dropped.
            IEnumerable<IIndex> virtualIndices = source.Indexes.Select(index => new
                {
                    index,
                    tableParent = virtualTables.FirstOrDefault(x => inverseSchemaMapping[x.Schema] == index.Parent.Schema && x.Name == index.Parent.Name)
                })
                .Where(x => x.tableParent != null)
                .Select(x => GetVirtualIndex(x.index, x.tableParent, x.tableParent.Schema));

            // Triggers are not filtered by table: every source trigger is copied into its mapped
            // schema, so each trigger's schema must be a key in the mapping.
            IEnumerable<ITrigger> virtualTriggers = source.Triggers.Select(x => GetVirtualTrigger(x, virtualTarget, schemaMapping[x.Schema]));
            var output = new VirtualObjects(virtualTables, virtualIndices, virtualTriggers);
            return output;
        }

        /// <summary>
        /// Rebuilds a source table under the target schema and owning database with HasData false;
        /// columns and index constraints are new objects, while check and referential constraints
        /// are the source's own instances added to the new table.
        /// </summary>
        private static ITable GetVirtualTable(ITable sourceTable, ILiveDatabase targetDatabase, string targetSchema)
        {
            var virtualTargetTable = new DatabaseObjects.Table(targetSchema, sourceTable.Name, targetDatabase)
            {HasData = false};

            foreach (IColumn sourceColumn in sourceTable.Columns)
            {
                // Each column keeps its source ID and all listed attributes; only the owning table
                // changes.
                var column = new Column(virtualTargetTable, sourceColumn.Name, sourceColumn.ColumnID, sourceColumn.UserGenerated)
                {
                    Hidden = sourceColumn.Hidden,
                    Datatype = sourceColumn.Datatype,
                    Virtual = sourceColumn.Virtual,
                    Nullable = sourceColumn.Nullable,
                    NotNullConstraint = sourceColumn.NotNullConstraint,
                    IdentityAlways = sourceColumn.IdentityAlways,
                    IdentityDefault = sourceColumn.IdentityDefault,
                    IdentityFail = sourceColumn.IdentityFail,
                    IdentityDefaultOnNull = sourceColumn.IdentityDefaultOnNull,
                    IdentitySequence = sourceColumn.IdentitySequence,
                    Expression = sourceColumn.Expression,
                    EvaluateUsing = sourceColumn.EvaluateUsing,
                    UnusableBefore = sourceColumn.UnusableBefore,
                    UnusableBeginningWith = sourceColumn.UnusableBeginningWith,
                    DefaultOnNull = sourceColumn.DefaultOnNull,
                    Encrypt = sourceColumn.Encrypt,
                    EncryptAlgorithm = sourceColumn.EncryptAlgorithm,
                    IntegrityAlgorithm = sourceColumn.IntegrityAlgorithm,
                    Salt = sourceColumn.Salt,
                    InMemory = sourceColumn.InMemory,
                    InMemoryDefault = sourceColumn.InMemoryDefault,
                    InMemoryMemCompress = sourceColumn.InMemoryMemCompress
                };
                virtualTargetTable.Columns.Add(column);
            }

            foreach (IIndexConstraint sourceIndexConstraint in sourceTable.IndexConstraints)
            {
                var indexConstraint = new IndexConstraint(virtualTargetTable, sourceIndexConstraint.Name);

                if (sourceIndexConstraint.Index != null)
                {
                    var virtualIndex = new DatabaseObjects.Index(targetSchema, sourceIndexConstraint.Index.Name, virtualTargetTable);
                    foreach (Tuple<ITableColumn, Order> tuple in sourceIndexConstraint.Index.Columns)
                    {
                        // Index columns are recreated under the target schema and keep their
                        // expression, column reference and sort order.
                        var tableColumn = new DatabaseObjects.Index.TableColumn(targetSchema, tuple.Item1.Name, tuple.Item1.Expression, tuple.Item1.Column);
                        var tuple2 = new Tuple<ITableColumn, Order>(tableColumn, tuple.Item2);
                        virtualIndex.Columns.Add(tuple2);
                    }

                    indexConstraint.Index = virtualIndex;
                }

                foreach (string column in sourceIndexConstraint.Columns)
                {
                    indexConstraint.Columns.Add(column);
                }

                virtualTargetTable.IndexConstraints.Add(indexConstraint);
            }

            foreach (var sourceCheckConstraint in sourceTable.CheckConstraints)
            {
                virtualTargetTable.CheckConstraints.Add(sourceCheckConstraint);
            }

            foreach (var sourceRefConstraint in sourceTable.RefConstraints)
            {
                virtualTargetTable.RefConstraints.Add(sourceRefConstraint);
            }

            return virtualTargetTable;
        }

        /// <summary>
        /// Recreates a source index in the target schema on its virtual parent table, copying its
        /// columns in order with the same sort order, like the constraint-index copy in
        /// GetVirtualTable.
        /// </summary>
        private static IIndex GetVirtualIndex(IIndex sourceIndex, ITable tableParent, string targetSchema)
        {
            var index = new DatabaseObjects.Index(targetSchema, sourceIndex.Name, (TableObject)tableParent);

            foreach (Tuple<ITableColumn, Order> tuple in sourceIndex.Columns)
            {
                var tableColumn = new DatabaseObjects.Index.TableColumn(targetSchema, tuple.Item1.Name, tuple.Item1.Expression, tuple.Item1.Column);
                var tuple2 = new Tuple<ITableColumn, Order>(tableColumn, tuple.Item2);
                index.Columns.Add(tuple2);
            }
            return index;
        }

        /// <summary>
        /// Copies a trigger's name, enabled state and base object details into the target schema;
        /// BaseObjectSchema is taken from the source unchanged, not remapped.
        /// </summary>
        private static ITrigger GetVirtualTrigger(ITrigger sourceTrigger, ILiveDatabase targetDatabase, string targetSchema)
        {
            var trigger = new Trigger(
                targetSchema,
                sourceTrigger.Name,
                targetDatabase,
                (string)null
                )
            {
                Enabled = sourceTrigger.Enabled,
                BaseObjectName = sourceTrigger.BaseObjectName,
                BaseObjectSchema = sourceTrigger.BaseObjectSchema,
                BaseObjectType = sourceTrigger.BaseObjectType
            };
            return trigger;
        }
    }
}
