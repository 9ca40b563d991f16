/*
 * Attaches parameters to routines and table types from the rows of the parameter query. Each row
 * is matched to its owner by id, first in the shared object map and then among table-valued data
 * types keyed by their table id. Its type id is then resolved through DataTypeResolver against the
 * known data types. Scalar types get a size built from the row's length, precision and scale, and
 * table types get a table-valued parameter holding a scripted copy of each of the type's columns.
 * Objects and data types must be populated before this step runs.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates.Datatypes;
using ZalriLio.SqlPrompt.Metadata.Candidates.Parameters;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;
using log4net;
using ZalriLio.SqlPrompt.Core.Logging;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ParameterPopulationStep : IDatabasePopulationStep
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ParameterPopulationStep));

        private readonly IPopulationStepQueryFactory _queryFactory;

        private readonly IDictionary<int, IDbObject> _objects;

        private readonly IDictionary<int, IDataType> _dataTypes;

        private readonly bool _includeSysObjects;

        public ParameterPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, IDbObject> objects, IDictionary<int, IDataType> dataTypes, bool includeSysObjects)
        {
            _queryFactory = queryFactory;
            _objects = objects;
            _dataTypes = dataTypes;
            _includeSysObjects = includeSysObjects;
        }

        public string Name => "parameters";

        public long Populate(IDbCommand command)
        {
            IQuery<Parameter> parameterQuery = _queryFactory.CreateParameterQuery(_includeSysObjects);
            ICollection<Parameter> parameters = parameterQuery.Execute(command);
            // Lets a parameter whose owner id is a table type's table id find that type;
            // ToDictionary throws if two table types share a TableId.
            IDictionary<int, IDbObject> dictionary = _dataTypes.Values.OfType<TableValuedDataTypeCandidate>()
                                                      .ToDictionary(x => (int)x.TableId, x => (IDbObject)x);
            DataTypeResolver dataTypeResolver = new DataTypeResolver(_dataTypes);
            DataTypeSizeFactory dataTypeSizeFactory = new DataTypeSizeFactory();
            foreach (Parameter parameter in parameters)
            {
                if (!_objects.TryGetValue(parameter.OwnerId, out var value) && !dictionary.TryGetValue(parameter.OwnerId, out value))
                {
                    continue;
                }
                // Copied because the resolver takes the length by ref, so the size below uses
                // whatever value the resolver leaves in it.
                short length = parameter.Length;
                if (!dataTypeResolver.TryGetDataType(parameter.Type, out var dataType, ref length))
                {
                    s_Log.Warn($"Could not find type {parameter.Type} for parameter {parameter.Name}");
                    continue;
                }
                // The type lookup comes before this check, so a missing type is logged even for an
                // owner that cannot hold parameters.
                if (!(value is IParameterHolder parameterHolder))
                {
                    continue;
                }
                IParameterCandidate parameterCandidate;
                // Any non-scalar type is treated as a table type, and the cast below requires it
                // to implement ITableDataType.
                if (dataType is IScalarDataType)
                {
                    IScalarDataTypeSize datatypeSize = dataTypeSizeFactory.GetDatatypeSize(dataType.TypeName, length, parameter.Precision, parameter.Scale);
                    parameterCandidate = new ScalarParameterCandidate(parameter.Name, dataType, parameterHolder, parameter.IsOutput, datatypeSize, parameter.Id);
                }
                else
                {
                    TableValuedParameterCandidate tableValuedParameterCandidate = new TableValuedParameterCandidate(parameter.Name, dataType, parameterHolder, parameter.Id);
                    foreach (IColumnCandidate column in ((ITableDataType)dataType).Columns)
                    {
                        // Each column is wrapped with the new parameter as its owner and keeps its
                        // original ColumnIndex.
                        tableValuedParameterCandidate.AddColumn(new ScriptedColumnCandidate(column, tableValuedParameterCandidate, column.ColumnIndex));
                    }
                    parameterCandidate = tableValuedParameterCandidate;
                }
                parameterHolder.AddParameter(parameterCandidate);
            }
            // Counts every row fetched, including those skipped for an unknown owner or type.
            return parameters.Count;
        }
    }
}
