/*
 * Scripts changes to an existing queue table from its difference object, with the specification
 * ended by a slash.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class ModifyQueueTableAction : ModifyAction<IQueueTable, QueueTableDifference>
    {
        public ModifyQueueTableAction( QueueTableDifference difference, SyncScriptInformation scriptinfo )
            : base( difference, scriptinfo )
        { }

        public override ActionType ActionType { get { return ActionType.ModifyQueueTable; } }
        internal override bool EndSpecificationWithSlash { get { return true; } }
        /// <summary>
        /// Both this property and GetSql call GetAlterQueueTableBody with the same script
        /// information and difference. Only the last argument differs: true here, false in GetSql,
        /// which returns the one string as a single-element list.
        /// </summary>
        internal override string AdvancedQueuing { get { return QueueTableScripter.GetAlterQueueTableBody( ScriptInfo, Difference, true ); } }

        internal override IList<string> GetSql()
        {
            return new List<string>
                       {
                           QueueTableScripter.GetAlterQueueTableBody( ScriptInfo, Difference, false )
                       };
        }
    }
}
