/*
 * Scripts changes to an existing queue from its difference object, with the specification ended by
 * a slash.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class ModifyQueueAction : ModifyAction<IQueue, QueueDifference>
    {
        public ModifyQueueAction( QueueDifference difference, SyncScriptInformation scriptinfo ) : base( difference, scriptinfo )
        { }

        public override ActionType ActionType { get { return ActionType.ModifyQueue;  } }
        internal override bool EndSpecificationWithSlash { get { return true; } }
        /// <summary>
        /// AdvancedQueuing and GetSql both come from GetAlterQueueBody on the same difference and
        /// differ only in the final argument. It is true here and false in GetSql, which wraps its
        /// single string in a one-element list.
        /// </summary>
        internal override string AdvancedQueuing { get { return QueueScripter.GetAlterQueueBody( ScriptInfo, Difference, true ); } }
        internal override IList<string> GetSql()
        {
            return new List<string> { QueueScripter.GetAlterQueueBody( ScriptInfo, Difference, false ) };
        }
    }
}
