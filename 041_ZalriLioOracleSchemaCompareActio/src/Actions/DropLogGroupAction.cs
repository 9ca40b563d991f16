/*
 * Drops a log group that exists only in the target with a single ALTER TABLE statement from
 * LogGroupScripter. The action is filed under the parent difference returned by GetParent. It is
 * identified by that parent's target name plus the log group's name.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	public sealed class DropLogGroupAction : SingleDifferenceAction<LogGroupDifference>
	{
		public LogGroupDifference LogGroupDifference { get; private set; }

		internal DropLogGroupAction(LogGroupDifference difference, SyncScriptInformation scriptinfo) : base(difference, scriptinfo)
		{
			LogGroupDifference = difference;
		}

		public override ActionType ActionType => ActionType.DropLogGroup;

		public override ISchemaObjectDifference TopLevelDifference => Difference.GetParent();

		/// <summary>
		/// Example: log group LG1 on a table whose qualified name is S.T yields "S.T LG1".
		/// </summary>
		internal override string ActionIdentifier => string.Format("{0} {1}", TopLevelDifference.ObjectInTarget.FullyQualifiedName, Difference.ObjectInTarget.Name);

		internal override IList<string> GetSql()
		{
			return new List<string> { LogGroupScripter.GetAlterTableDropLogGroupSql(Difference.ObjectInTarget, ScriptInfo) };
		}
	}
}
