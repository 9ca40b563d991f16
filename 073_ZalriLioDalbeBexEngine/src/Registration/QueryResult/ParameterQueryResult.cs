/*
 * Maps each parameter row into a ParameterQueryResult through QueryResult.CreateFrom, reading the
 * owning object's type, schema and name alongside the parameter's own type details. The default
 * value is read once as an untyped object and exposed two ways, as text and as raw bytes.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	public class ParameterQueryResult
	{
		public string ObjectType { get; set; }
		public string SchemaName { get; set; }
		public string ObjectName { get; set; }
		public string ParameterName { get; set; }
		public string DefaultValueAsString { get; set; }
		public byte[] DefaultValueAsByteArray { get; set; }
		public int Length { get; set; }
		public bool IsOutput { get; set; }
		/// <summary>
		/// Filled from its own has_default_value column, not from whether default_value is null.
		/// </summary>
		public bool HasDefaultValue { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }
		public string TypeName { get; set; }
		public string BaseTypeName { get; set; }
		public string TypeSchemaName { get; set; }
		public string XMLCollection { get; set; }
		public string XMLCollectionSchemaName { get; set; }
		public bool XMLDocument { get; set; }
		public int ParameterID { get; set; }

		internal static IEnumerable<ParameterQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			return QueryResult.CreateFrom(status, resultSet, r =>
				{
					// default_value is read a single time and feeds both default properties.
					// DefaultValueAsString is its ToString when the value is non-null, and
					// DefaultValueAsByteArray is set only when the value is a byte[]. For example,
					// an int 5 gives the string "5" and a null byte array. A byte[] default fills
					// both, with the string being just the type name System.Byte[].
					var defaultValue = r.GetSafeValue<object>("default_value");
					return new ParameterQueryResult
						{
							ObjectType = r.GetSafeValue<string>("ObjectType"),
							SchemaName = r.GetSafeValue<string>("SchemaName"),
							ObjectName = r.GetSafeValue<string>("ObjectName"),
							ParameterName = r.GetSafeValue<string>("ParameterName"),
							DefaultValueAsString = defaultValue != null ? defaultValue.ToString() : null,
							DefaultValueAsByteArray = defaultValue as byte[],
							ParameterID = r.GetSafeValue<int>("ParameterID"),
							Length = r.GetSafeValue<int>("Length"),
							IsOutput = r.GetSafeValue<bool>("is_output"),
							HasDefaultValue = r.GetSafeValue<bool>("has_default_value"),
							Precision = r.GetSafeValue<int>("Precision"),
							Scale = r.GetSafeValue<int>("Scale"),
							TypeName = r.GetSafeValue<string>("TypeName"),
							BaseTypeName = r.GetSafeValue<string>("BaseTypeName"),
							TypeSchemaName = r.GetSafeValue<string>("TypeSchemaName"),
							XMLCollection = r.GetSafeValue<string>("XMLCollection"),
							XMLCollectionSchemaName = r.GetSafeValue<string>("XMLCollectionSchemaName"),
							XMLDocument = r.GetSafeValue<bool>("XMLDocument")
						};
				});
		}
	}
}
