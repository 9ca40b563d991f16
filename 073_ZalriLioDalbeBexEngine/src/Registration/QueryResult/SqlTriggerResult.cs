/*
 * Builds one SqlTriggerResult per row of a trigger query result through QueryResult.CreateFrom,
 * which gets the cancellation status, the result set and a mapping lambda. Six columns are read
 * with hard casts through the indexer: TriggerName, ParentName, IsTable, IsView, id and ParentId.
 * Every remaining property goes through GetSafeValue. Several property names differ from their
 * column names, so a change to the query's column aliases must be matched in the lambda.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlTriggerResult
    {
        /// <summary>
        /// LastInsertTrigger and FirstInsertTrigger come from the ExecIsLastInsertTrigger and
        /// ExecIsFirstInsertTrigger columns. The delete and update pairs further down follow the
        /// same ExecIs naming.
        /// </summary>
        public bool LastInsertTrigger { get; set; }
        public bool FirstInsertTrigger { get; set; }
        public bool IsInsteadOfTrigger { get; set; }
        /// <summary>
        /// IsUpdateTrigger, IsInsertTrigger and IsDeleteTrigger are each read from their own
        /// column. The mapping sets them independently and does not enforce that only one is true.
        /// </summary>
        public bool IsUpdateTrigger { get; set; }
        public bool IsInsertTrigger { get; set; }
        public bool IsDeleteTrigger { get; set; }
        /// <summary>
        /// Read as a string through GetSafeValue from TriggerType and passed on without
        /// interpretation.
        /// </summary>
        public string TriggerType { get; set; }
        /// <summary>
        /// Filled from execute_as_owner, while ExecuteAs comes from execute_as. The two are stored
        /// as separate values, and neither is derived from the other.
        /// </summary>
        public bool ExecuteAsOwner { get; set; }
        public string ExecuteAs { get; set; }
        /// <summary>
        /// AssemblyMethod, AssemblyClass and Assembly come from the lowercase assembly_method,
        /// assembly_class and assembly columns via GetSafeValue&lt;string&gt;.
        /// </summary>
        public string AssemblyMethod { get; set; }
        public string AssemblyClass { get; set; }
        public string Assembly { get; set; }
        /// <summary>
        /// Filled from the NotForReplication column, not from one named IsNotForReplication.
        /// </summary>
        public bool IsNotForReplication { get; set; }
        public bool IsDisabled { get; set; }
        public bool IsAfterTrigger { get; set; }
        /// <summary>
        /// ParentID and ID are unboxed from ParentId and id with hard casts. Each must be a boxed
        /// int, and DBNull throws.
        /// </summary>
        public int ParentID { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// IsView and IsTable are hard bool casts with no DBNull test. Both are read for every row,
        /// and nothing here keeps them from both being true.
        /// </summary>
        public bool IsView { get; set; }
        public bool IsTable { get; set; }
        /// <summary>
        /// ParentName and TriggerName use (string) casts rather than as string, so DBNull throws
        /// instead of giving null.
        /// </summary>
        public string ParentName { get; set; }
        public string TriggerName { get; set; }
        /// <summary>
        /// ParentOwner, TriggerOwner and ParentSchema, like SchemaName, are read through
        /// GetSafeValue&lt;string&gt;.
        /// </summary>
        public string ParentOwner { get; set; }
        public string TriggerOwner { get; set; }
        public string ParentSchema { get; set; }
        public bool FirstDeleteTrigger { get; set; }
        public bool LastDeleteTrigger { get; set; }
        public bool FirstUpdateTrigger { get; set; }
        public bool LastUpdateTrigger { get; set; }
        /// <summary>
        /// AnsiNullsOn and QuotedIdentifierOn are filled from the AnsiNulls and QuotedIdentifier
        /// columns.
        /// </summary>
        public bool AnsiNullsOn { get; set; }
        public bool QuotedIdentifierOn { get; set; }
        /// <summary>
        /// An int from the EventType column via GetSafeValue; the numbers are not decoded here.
        /// </summary>
        public int EventType { get; set; }
        /// <summary>
        /// Filled from the lowercase encrypted column.
        /// </summary>
        public bool Encrypted { get; set; }
        /// <summary>
        /// FireFirst and FireLast come from their own columns, separate from the six ExecIs flags.
        /// The mapping does not derive either one from those flags.
        /// </summary>
        public bool FireFirst { get; set; }
        public bool FireLast { get; set; }
        public string SchemaName { get; set; }

        /// <summary>
        /// Passes status and resultSet through unchanged; each row runs the whole initializer in
        /// the order written.
        /// </summary>
        internal static IEnumerable<SqlTriggerResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlTriggerResult
                                                                   {
                                                                       SchemaName = r.GetSafeValue<string>("SchemaName"),
                                                                       ParentSchema = r.GetSafeValue<string>("ParentSchema"),
                                                                       TriggerOwner = r.GetSafeValue<string>("TriggerOwner"),
                                                                       ParentOwner = r.GetSafeValue<string>("ParentOwner"),
                                                                       TriggerName = (string) r["TriggerName"],
                                                                       ParentName = (string) r["ParentName"],
                                                                       IsTable = (bool) r["IsTable"],
                                                                       IsView = (bool) r["IsView"],
                                                                       ID = (int) r["id"],
                                                                       ParentID = (int) r["ParentId"],
                                                                       IsAfterTrigger = r.GetSafeValue<bool>("IsAfterTrigger"),
                                                                       IsDisabled = r.GetSafeValue<bool>("IsDisabled"),
                                                                       IsNotForReplication = r.GetSafeValue<bool>("NotForReplication"),
                                                                       Assembly = r.GetSafeValue<string>("assembly"),
                                                                       AssemblyClass = r.GetSafeValue<string>("assembly_class"),
                                                                       AssemblyMethod = r.GetSafeValue<string>("assembly_method"),
                                                                       ExecuteAs = r.GetSafeValue<string>("execute_as"),
                                                                       ExecuteAsOwner = r.GetSafeValue<bool>("execute_as_owner"),
                                                                       TriggerType = r.GetSafeValue<string>("TriggerType"),
                                                                       IsDeleteTrigger = r.GetSafeValue<bool>("IsDeleteTrigger"),
                                                                       IsInsertTrigger = r.GetSafeValue<bool>("IsInsertTrigger"),
                                                                       IsUpdateTrigger = r.GetSafeValue<bool>("IsUpdateTrigger"),
                                                                       IsInsteadOfTrigger = r.GetSafeValue<bool>("IsInsteadOfTrigger"),
                                                                       FirstInsertTrigger = r.GetSafeValue<bool>("ExecIsFirstInsertTrigger"),
                                                                       LastInsertTrigger = r.GetSafeValue<bool>("ExecIsLastInsertTrigger"),
                                                                       FirstDeleteTrigger = r.GetSafeValue<bool>("ExecIsFirstDeleteTrigger"),
                                                                       LastDeleteTrigger = r.GetSafeValue<bool>("ExecIsLastDeleteTrigger"),
                                                                       FirstUpdateTrigger = r.GetSafeValue<bool>("ExecIsFirstUpdateTrigger"),
                                                                       LastUpdateTrigger = r.GetSafeValue<bool>("ExecIsLastUpdateTrigger"),
                                                                       QuotedIdentifierOn = r.GetSafeValue<bool>("QuotedIdentifier"),
                                                                       AnsiNullsOn = r.GetSafeValue<bool>("AnsiNulls"),
                                                                       Encrypted = r.GetSafeValue<bool>("encrypted"),
                                                                       EventType = r.GetSafeValue<int>("EventType"),
                                                                       FireFirst = r.GetSafeValue<bool>("FireFirst"),
                                                                       FireLast = r.GetSafeValue<bool>("FireLast")
                                                                   });
                                                                       
        }
    }
}
