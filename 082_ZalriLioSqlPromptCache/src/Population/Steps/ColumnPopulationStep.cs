/*
 * Reads column rows and attaches each one as a ColumnCandidate to its owning table-like object.
 * The owner is looked up first among loaded objects and then among table-valued data types by
 * table id. Each type id is resolved through DataTypeResolver, which may adjust the length before
 * a size is built from length, precision and scale. Columns of ordinary owners are also recorded
 * in the shared tableColumns map, which DatabasePopulator later flattens into the result, but
 * columns of table types are not. It relies on earlier steps having filled the objects, data types
 * and tableColumns entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using log4net;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.Candidates.Parameters;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ColumnPopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDictionary<int, IDbObject> _objects;
        private readonly IDictionary<int, IDictionary<int, IColumnCandidate>> _tableColumns;
        private readonly IDictionary<int, IDataType> _dataTypes;
        private readonly bool _includeSysObjects;
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ColumnPopulationStep));

        public ColumnPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects,
            IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns, IDictionary<int, IDataType> dataTypes,
            bool includeSysObjects)
        {
            _queryFactory = queryFactory;
            _objects = objects;
            _tableColumns = tableColumns;
            _dataTypes = dataTypes;
            _includeSysObjects = includeSysObjects;
        }

        public string Name => "columns";

        public long Populate(IDbCommand command)
        {
            var columns = _queryFactory.CreateColumnQuery(_includeSysObjects).Execute(command);
            // Keyed by TableId so that a column whose OwnerId is a table type's table is still
            // found. ToDictionary throws if two table types share a TableId.
            var tableTypes = _dataTypes.Values
                .OfType<TableValuedDataTypeCandidate>()
                .ToDictionary(x => x.TableId, x => (IDbObject)x);

            var typeResolver = new DataTypeResolver(_dataTypes);
            var dataTypeSizeFactory = new DataTypeSizeFactory();

            foreach (var column in columns)
            {
                // A column whose owner is in neither map is skipped, but it still counts toward
                // the returned total.
                if (_objects.TryGetValue(column.OwnerId, out var dbObject) ||
                    tableTypes.TryGetValue(column.OwnerId, out dbObject))
                {
                    var columnLength = column.Length;
                    if (!typeResolver.TryGetDataType(column.Type, out var dataType, ref columnLength))
                    {
                        s_Log.Warn($"Could not find type {column.Type} for column {column.Name}");
                        // An unknown type becomes a nameless scalar type with no schema, so the
                        // column is still added rather than dropped.
                        dataType = new ScalarDataTypeCandidate(string.Empty, null);
                    }

                    switch (dbObject)
                    {
                        // Only scalar-typed columns of ITableDataType owners become candidates.
                        // Owners of any other kind match neither case and are ignored silently.
                        case ITableDataType tableDataType when dataType is IScalarDataType scalarDataType:
                            var scalarDataTypeSize = dataTypeSizeFactory.GetDatatypeSize(dataType.TypeName, columnLength, column.Precision, column.Scale);

                            var columnCandidate = new ColumnCandidate(column.Name, tableDataType, scalarDataType, column.Id,
                                column.IsIdentity, column.IsComputed, column.IsNullable, scalarDataTypeSize);

                            tableDataType.AddColumn(columnCandidate);

                            // tables can't exist as columns in other tables anylonger (they can in UDTs), so don't cache that info (it also errors because these types of tables aren't in databases.)
                            if (!(dbObject is TableValuedDataTypeCandidate))
                            {
                                // _tableColumns must already hold a dictionary for this OwnerId or
                                // the lookup throws. A repeated column id makes Add throw.
                                _tableColumns[column.OwnerId].Add(column.Id, columnCandidate);
                            }

                            break;
                        case ITableDataType _:
                            var warnMessage = string.Format(
                                "Found a table valued column {0}: type {1} for column {2}", column.Name,
                                column.Type,
                                column.Name);
                            s_Log.Warn(warnMessage);
                            break;
                    }
                }
            }

            // Counts every row read, not the candidates that were created.
            return columns.Count;
        }
    }
}
