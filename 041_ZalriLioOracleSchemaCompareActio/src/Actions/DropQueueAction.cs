/*
 * Drops an advanced queuing queue that exists only in the target. QueueScripter.GetDropQueueBody
 * is called twice with the same queue: with true for the AdvancedQueuing text and with false for
 * the single statement from GetSql. The script ends with a slash, and the queue difference is its
 * own top-level difference.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal class DropQueueAction : DropObjectAction<IQueue>
	{
		internal DropQueueAction(QueueDifference diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
		}

		internal override Boolean EndSpecificationWithSlash => true;

		internal override String AdvancedQueuing
		{
			get
			{
				return QueueScripter.GetDropQueueBody(Difference.ObjectInTarget, ScriptInfo, true);
			}
		}

		public override ActionType ActionType => ActionType.DropQueue;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override IList<String> GetSql()
		{
			return new List<String>
			{
				QueueScripter.GetDropQueueBody(Difference.ObjectInTarget, ScriptInfo, false)
			};
		}
	}
}
