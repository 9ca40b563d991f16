/*
 * Maps each partition-function parameter row into a PartitionParameterQueryResult through
 * QueryResult.CreateFrom, reading every column with GetSafeValue by its lower-case name.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class PartitionParameterQueryResult
    {
        public int ParameterID { get; set; }

        public int Length { get; set; }
        /// <summary>
        /// Scale and Precision are held as byte, unlike Length, and are read with
        /// GetSafeValue&lt;byte&gt; to match that type.
        /// </summary>
        public byte Scale { get; set; }
        public byte Precision { get; set; }
        public string Typename { get; set; }
        public string CollationName { get; set; }
        public string Functionname { get; set; }

        internal static IEnumerable<PartitionParameterQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // Column names differ from property names in case and form, for example parameter_id
            // for ParameterID and collation_name for CollationName.
            return QueryResult.CreateFrom(status, resultSet,
                r => new PartitionParameterQueryResult
                {
                    ParameterID = r.GetSafeValue<int>("parameter_id"),
                    Length = r.GetSafeValue<int>("length"),
                    Scale = r.GetSafeValue<byte>("scale"),
                    Precision = r.GetSafeValue<byte>("precision"),
                    Typename = r.GetSafeValue<string>("typename"),
                    CollationName = r.GetSafeValue<string>("collation_name"),
                    Functionname = r.GetSafeValue<string>("functionname")
                });
        }
    }
}
