/*
 * Creates a queue in the target from its source definition. AdvancedQueuing and GetSql both call
 * QueueScripter.GetQueueBody on the source queue, differing only in the last flag. GetSql returns
 * that body as its only statement instead of the base's region output. EndSpecificationWithSlash
 * is overridden to true, although the base receives isPlsql false.
 */
namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.Oracle.SchemaCompare.Comparison;
    using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
    using ZalriLio.Oracle.SchemaCompare.Scripters;

    /// <summary>
    /// Add a Queue to the target database from the source
    /// </summary>
    internal sealed class CreateQueueAction : CreateObjectAction<IQueue>
    {
        /// <summary>
        /// This override returns true whatever the base constructor set from isPlsql.
        /// </summary>
        internal override bool EndSpecificationWithSlash { get; } = true;
        public override ActionType ActionType => ActionType.CreateObject;

        internal override string AdvancedQueuing => QueueScripter.GetQueueBody(Difference.ObjectInSource, ScriptInfo, false, true);

        public CreateQueueAction(SchemaObjectDifference<IQueue> d, SyncScriptInformation syncScriptInformation)
            : this(d, QueueScripter.ScriptObject, syncScriptInformation)
        { }

        private CreateQueueAction(SchemaObjectDifference<IQueue> d, Func<IQueue, ScriptInformation, RegionCollection> scripter, SyncScriptInformation syncScriptInformation)
            : base(d, scripter, false, syncScriptInformation)
        { }

        /// <summary>
        /// Produces one statement, not the statements the base would gather from
        /// QueueScripter.ScriptObject.
        /// </summary>
        internal override IList<string> GetSql()
        {
            return new[] { QueueScripter.GetQueueBody(Difference.ObjectInSource, ScriptInfo, false, false) };
        }
    }
}
