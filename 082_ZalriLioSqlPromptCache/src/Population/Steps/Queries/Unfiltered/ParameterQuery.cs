/*
 * Reads every parameter row from sys.parameters or sys.all_parameters into Parameter entries,
 * depending on the constructor flag. Each entry carries the parameter id, name, owning object id,
 * user type id, size, precision, scale and output flag. No schema condition is added here, and the
 * optional linked-server qualifier goes in front of sys. Rows are sorted by object id and then by
 * parameter id, so each object's parameters are contiguous and in ascending id order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Unfiltered
{
	internal sealed class ParameterQuery : BaseQuery<Parameter>
	{
		private readonly bool _includeSysObjects;
		private LinkedServerQualifier _qualifier;

		public ParameterQuery(bool includeSysObjects)
		{
			_includeSysObjects = includeSysObjects;
		}

		public override void SetLinkedServerQualifier(LinkedServerQualifier qualifier)
		{
			_qualifier = qualifier;
		}

		public override ICollection<Parameter> Execute(IDbCommand command)
		{
			// The flag only switches between the all_ view and the plain view, because the
			// parameter SQL has no other filter.
			string viewPrefix = _includeSysObjects ? "all_" : string.Empty;
			command.CommandText = $"\r\nSELECT\r\nparameter_id,\r\nname,\r\nobject_id,\r\nuser_type_id,\r\nmax_length,\r\n[precision],\r\nscale,\r\nis_output\r\nFROM {_qualifier}sys.{viewPrefix}parameters\r\nORDER BY object_id, parameter_id";
			List<Parameter> list = new List<Parameter>();
			using (IDataReader dataReader = command.ExecuteReader())
			{
				int parameterIdOrdinal = dataReader.GetOrdinal("parameter_id");
				int nameOrdinal = dataReader.GetOrdinal("name");
				int objectIdOrdinal = dataReader.GetOrdinal("object_id");
				int userTypeIdOrdinal = dataReader.GetOrdinal("user_type_id");
				int maxLengthOrdinal = dataReader.GetOrdinal("max_length");
				// The SQL brackets [precision], but the result column is still named precision,
				// which is the name this lookup uses.
				int precisionOrdinal = dataReader.GetOrdinal("precision");
				int scaleOrdinal = dataReader.GetOrdinal("scale");
				int isOutputOrdinal = dataReader.GetOrdinal("is_output");
				while (dataReader.Read())
				{
					int parameterId = Convert.ToInt32(dataReader[parameterIdOrdinal]);
					// Interning makes equal parameter names that repeat across routines share one
					// string instance in the cache.
					string name = string.Intern(dataReader[nameOrdinal].ToString());
					int ownerId = (int)dataReader[objectIdOrdinal];
					int dataTypeId = Convert.ToInt32(dataReader[userTypeIdOrdinal]);
					// max_length, precision and scale are narrowed to short with Convert.ToInt16,
					// which throws OverflowException outside -32768..32767. Negative values within
					// that range pass through unchanged.
					short maxLength = Convert.ToInt16(dataReader[maxLengthOrdinal]);
					short precision = Convert.ToInt16(dataReader[precisionOrdinal]);
					short scale = Convert.ToInt16(dataReader[scaleOrdinal]);
					bool isOutput = Convert.ToBoolean(dataReader[isOutputOrdinal]);
					Parameter item = new Parameter(parameterId, name, ownerId, dataTypeId, maxLength, precision, scale, isOutput);
					list.Add(item);
				}
			}
			return list;
		}
	}
}
