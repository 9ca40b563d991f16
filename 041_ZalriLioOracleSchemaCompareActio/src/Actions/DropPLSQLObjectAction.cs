/*
 * Drops any kind of PL/SQL object in the target through one generic action, where T fixes the
 * object kind. The target object is captured at construction for the identifier. GetSql reads
 * Difference.ObjectInTarget and passes it to PLSQLScripter.GetDropObjectBody.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class DropPLSQLObjectAction<T> : SingleDifferenceAction<SchemaObjectDifference<T>> where T : IPLSQLObject
	{
		private readonly T m_Object;

		internal DropPLSQLObjectAction(SchemaObjectDifference<T> diff, SyncScriptInformation scriptInfo)
			: base(diff, scriptInfo)
		{
			m_Object = diff.ObjectInTarget;
		}

		internal override string ActionIdentifier => m_Object.FullyQualifiedName;

		public override ActionType ActionType => ActionType.DropObject;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override IList<string> GetSql()
		{
			return new List<string>
			{
				PLSQLScripter.GetDropObjectBody(Difference.ObjectInTarget, ScriptInfo)
			};
		}
	}
}
