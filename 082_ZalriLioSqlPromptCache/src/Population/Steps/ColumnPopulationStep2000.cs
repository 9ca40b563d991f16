/*
 * SQL Server 2000 variant of the column step. It always includes system objects and treats rows
 * with an empty name or a leading @ as parameters when their owner holds parameters. Rows whose
 * type cannot be resolved, or whose type is not scalar, are logged and skipped. The remaining rows
 * become ColumnCandidates on their owner and, unless the owner is a table-valued type, are also
 * recorded in the shared tableColumns map.
 */
using System.Collections.Generic;
using System.Data;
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
    internal sealed class ColumnPopulationStep2000 : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDictionary<int, IDbObject> _objects;
        private readonly IDictionary<int, IDictionary<int, IColumnCandidate>> _tableColumns;
        private readonly IDictionary<int, IDataType> _dataTypes;
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ColumnPopulationStep2000));

        public ColumnPopulationStep2000(IPopulationStepQueryFactory queryFactory,
            IDictionary<int, IDbObject> objects,
            IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns, IDictionary<int, IDataType> dataTypes)
        {
            _queryFactory = queryFactory;
            _objects = objects;
            _tableColumns = tableColumns;
            _dataTypes = dataTypes;
        }

        public string Name => "columns";

        public long Populate(IDbCommand command)
        {
            // true requests system objects as well as user objects.
            var columns = _queryFactory.CreateColumnQuery(true).Execute(command);
            var tableTypes = _dataTypes.Values
                .OfType<TableValuedDataTypeCandidate>()
                .ToDictionary(x => x.TableId, x => (IDbObject)x);
            var typeResolver = new DataTypeResolver(_dataTypes);
            var dataTypeSizeFactory = new DataTypeSizeFactory();

            // Column candidates
            foreach (var column in columns)
            {
                if (_objects.TryGetValue(column.OwnerId, out var dbObject) ||
                    tableTypes.TryGetValue(column.OwnerId, out dbObject))
                {
                    var columnLength = column.Length;
                    if (!typeResolver.TryGetDataType(column.Type, out var dataType, ref columnLength))
                    {
                        s_Log.Warn($"Could not find type {column.Type} for column {column.Name}");
                        continue;
                    }

                    // Computed before the branch because parameters and columns both use it. The
                    // length is already adjusted here, so an nvarchar of 100 becomes 50.
                    var scalarDataTypeSize = dataTypeSizeFactory.GetDatatypeSize(dataType.TypeName, columnLength, column.Precision, column.Scale);

                    // The length test guards Name[0] against an empty name. If the owner holds no
                    // parameters, the row falls through and is handled as a column.
                    if (column.Name.Length == 0 || column.Name[0] == '@')
                    {
                        if (dbObject is IParameterHolder parameterHolder)
                        {
                            parameterHolder.AddParameter(new ScalarParameterCandidate(column.Name, dataType, parameterHolder, column.IsComputed, scalarDataTypeSize, column.Id));
                            continue;
                        }
                    }

                    if (!(dataType is IScalarDataType))
                    {
                        s_Log.Warn($"Found a table valued column {column.Name}! type {column.Type} for column {column.Name}");
                        continue;
                    }

                    // The cast throws InvalidCastException when the owner does not implement
                    // ITableDataType.
                    var tableDataType = (ITableDataType)dbObject;

                    var columnCandidate = new ColumnCandidate(column.Name, tableDataType, (IScalarDataType)dataType, column.Id,
                        column.IsIdentity, column.IsComputed, column.IsNullable, scalarDataTypeSize);
                    tableDataType.AddColumn(columnCandidate);

                    // tables can't exist as columns in other tables any longer (they can in TVP), so don't cache that info (it also errors because we don't know that these types of tables aren't in databases.)
                    if (!(dbObject is TableValuedDataTypeCandidate))
                        _tableColumns[column.OwnerId].Add(column.Id, columnCandidate);
                }
            }

            // Includes skipped rows and parameter rows, not only added columns.
            return columns.Count;
        }
    }
}
