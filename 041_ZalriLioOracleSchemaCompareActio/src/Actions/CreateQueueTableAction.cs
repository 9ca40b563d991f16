/*
 * Creates a queue table in the target from its source definition. AdvancedQueuing and GetSql both
 * call QueueTableScripter.GetQueueTableBody on the source object, differing only in the last flag.
 * GetSql returns that body as its only statement instead of the base's region output.
 * EndSpecificationWithSlash is overridden to true, although the base receives isPlsql false.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Add a QueueTable to the target database from the source
    /// </summary>
    internal sealed class CreateQueueTableAction : CreateObjectAction<IQueueTable>
    {
        /// <summary>
        /// This override returns true regardless of the false isPlsql given to the base
        /// constructor.
        /// </summary>
        internal override bool EndSpecificationWithSlash { get; } = true;
        public override ActionType ActionType => ActionType.CreateObject;

        internal override string AdvancedQueuing => QueueTableScripter.GetQueueTableBody(Difference.ObjectInSource, ScriptInfo, false, true);


        public CreateQueueTableAction(SchemaObjectDifference<IQueueTable> d, SyncScriptInformation syncScriptInformation)
            : this(d, QueueTableScripter.ScriptObject, syncScriptInformation)
        { }

        private CreateQueueTableAction(SchemaObjectDifference<IQueueTable> d, Func<IQueueTable, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation)
            : base(d, scripter, false, syncScriptInformation)
        { }

        /// <summary>
        /// Produces one statement, not the statements the base would gather from
        /// QueueTableScripter.ScriptObject.
        /// </summary>
        internal override IList<string> GetSql()
        {
            return new[] { QueueTableScripter.GetQueueTableBody(Difference.ObjectInSource, ScriptInfo, false, false) };
        }
    }
}
