/*
 * Action that emits the full creation script for the target-side object of a difference, built by
 * the scripter delegate it was given.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	internal sealed class RecreateObjectAction<T> : SingleDifferenceAction<SchemaObjectDifference<T>> where T : ISchemaObject
	{
		internal RecreateObjectAction(SchemaObjectDifference<T> difference, Func<T, ScriptInformation, RegionCollection> scripter, bool plsql, SyncScriptInformation scriptinfo) : base(difference, scriptinfo)
		{
			// Only the target object is kept, so both the script and the identifier describe the
			// target version of the object, not the source.
			this.m_Object = difference.ObjectInTarget;
			this.m_Scripter = scripter;
			this.m_PLSQLCreate = plsql;
		}

		/// <summary>
		/// Reports the plsql flag given at construction.
		/// </summary>
		internal override bool EndSpecificationWithSlash
		{
			get
			{
				return this.m_PLSQLCreate;
			}
		}

		public override ActionType ActionType
		{
			get
			{
				return ActionType.CreateObject;
			}
		}

		public override ISchemaObjectDifference TopLevelDifference
		{
			get
			{
				return base.Difference;
			}
		}

		internal override string ActionIdentifier
		{
			get
			{
				return this.m_Object.FullyQualifiedName;
			}
		}

		internal override IList<string> GetSql()
		{
			List<string> list = new List<string>();
			// Appends the statements of every region, in region order, into one list and returns
			// it read-only.
			foreach (Region region in this.m_Scripter(this.m_Object, base.ScriptInfo))
			{
				list.AddRange(region.Statements);
			}
			return list.AsReadOnly();
		}

		private readonly T m_Object;

		private readonly Func<T, ScriptInformation, RegionCollection> m_Scripter;

		private readonly bool m_PLSQLCreate;
	}
}
