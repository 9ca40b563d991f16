/*
 * Scripts changes to an existing schedule from its difference object, with the specification ended
 * by a slash.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class ModifyScheduleAction : ModifyAction<ISchedule, ScheduleDifference>
    {
        public ModifyScheduleAction( ScheduleDifference difference, SyncScriptInformation scriptinfo ) : base( difference, scriptinfo )
        { }

        public override ActionType ActionType { get { return ActionType.ModifyQueue; } }
        internal override bool EndSpecificationWithSlash { get { return true; } }
        /// <summary>
        /// This property and GetSql share GetAlterScheduleBody and the same inputs. They differ
        /// only in the final argument, true here and false in GetSql, whose result is a list
        /// holding just that one string.
        /// </summary>
        internal override string AdvancedQueuing { get { return ScheduleScripter.GetAlterScheduleBody( ScriptInfo, Difference, true ); } }

        internal override IList<string> GetSql()
        {
            return new List<string>
                       {
                           ScheduleScripter.GetAlterScheduleBody( ScriptInfo, Difference, false )
                       };
        }
    }
}
