/*
 * Turns each row of a foreign-key result set into one ForeignKeyQueryResult through
 * QueryResult.CreateFrom, reading every column with GetSafeValue. Each instance carries
 * constraint-wide values (names, flags, referential actions, ObjectID) next to a single FieldName
 * and ReferencedFieldName pair, so a key over several columns is described by several instances.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ForeignKeyQueryResult
    {
        public string TableOwner { get; set; }
        public string TableName { get; set; }
        public string ReferencedTableOwner { get; set; }
        public string ReferencedTableName { get; set; }
        public string ConstraintName { get; set; }
        public bool IsSystemNamed { get; set; }
        public bool Disabled { get; set; }
        public bool IsNotForReplication { get; set; }
        public bool WithNoCheck { get; set; }
        public int ObjectID { get; set; }
        public bool IsDeleteCascade { get; set; }
        public bool IsUpdateCascade { get; set; }
        /// <summary>
        /// The referential actions are kept as raw byte codes. They are read from their own
        /// columns, apart from IsDeleteCascade and IsUpdateCascade, and neither is derived from the
        /// other here.
        /// </summary>
        public byte DeleteReferentialAction { get; set; }
        public byte UpdateReferentialAction { get; set; }
        public string FieldName { get; set; }
        public string ReferencedFieldName { get; set; }

        internal static IEnumerable<ForeignKeyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // IsSystemNamed is the only property read from a snake_case column, is_system_named;
            // every other column name matches its property name.
            return QueryResult.CreateFrom(status, resultSet, r => new ForeignKeyQueryResult
                {
                    TableOwner = r.GetSafeValue<string>("TableOwner"),
                    TableName = r.GetSafeValue<string>("TableName"),
                    ReferencedTableOwner = r.GetSafeValue<string>("ReferencedTableOwner"),
                    ReferencedTableName = r.GetSafeValue<string>("ReferencedTableName"),
                    ConstraintName = r.GetSafeValue<string>("ConstraintName"),
                    IsSystemNamed = r.GetSafeValue<bool>("is_system_named"),
                    Disabled = r.GetSafeValue<bool>("Disabled"),
                    IsNotForReplication = r.GetSafeValue<bool>("IsNotForReplication"),
                    WithNoCheck = r.GetSafeValue<bool>("WithNoCheck"),
                    ObjectID = r.GetSafeValue<int>("ObjectID"),
                    IsDeleteCascade = r.GetSafeValue<bool>("IsDeleteCascade"),
                    IsUpdateCascade = r.GetSafeValue<bool>("IsUpdateCascade"),
                    DeleteReferentialAction = r.GetSafeValue<byte>("DeleteReferentialAction"),
                    UpdateReferentialAction = r.GetSafeValue<byte>("UpdateReferentialAction"),
                    FieldName = r.GetSafeValue<string>("FieldName"),
                    ReferencedFieldName = r.GetSafeValue<string>("ReferencedFieldName")
                });
        }
    }
}
