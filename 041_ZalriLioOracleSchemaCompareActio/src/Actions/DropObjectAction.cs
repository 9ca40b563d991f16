using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	/// <summary>
	/// Base drop step for any schema object, using the target-side object; refuses SYS objects.
	/// </summary>
	internal class DropObjectAction<T> : SingleDifferenceAction<SchemaObjectDifference<T>>, IObjectAction
		where T : ISchemaObject
	{
		private readonly SyncScriptInformation m_Scriptinfo;
		private readonly T m_Object;

		internal DropObjectAction(SchemaObjectDifference<T> diff, SyncScriptInformation scriptinfo)
			: base(diff, scriptinfo)
		{
			m_Scriptinfo = scriptinfo;
			m_Object = diff.ObjectInTarget;
			// Fails at construction, so no drop script is ever built for a SYS-schema object.
			if (m_Object.Schema.Equals("SYS", StringComparison.OrdinalIgnoreCase)) //Checking for SYS object.
				throw new InvalidOperationException("Attempt to script drop of SYS object " + m_Object.FullyQualifiedName);
		}

		public ObjectReference GetObjectReference()
		{
			return new ObjectReference(m_Object);
		}

		public override ActionType ActionType => ActionType.DropObject;

		public override ISchemaObjectDifference TopLevelDifference => Difference;

		internal override string ActionIdentifier => m_Object.FullyQualifiedName;

		internal override IList<string> GetSql()
		{
			// With QualifyNames set only the quoted name is used; otherwise it is
			// schema-qualified.
			string fqn = ScriptInfo.Options[Option.ExcludeTargetSchemaName]
							? StringUtils.QualifyName(Difference.ObjectInTarget.Name)
							: StringUtils.BuildFullyQualifiedName(Difference.ObjectInTarget.Schema, Difference.ObjectInTarget.Name);

			string objType = ObjectModel.SchemaObjectExtensions.GetObjectTypeName(m_Object);

			// PURGE is added only for tables, and only when the purge option is set.
			if (m_Object is ITable && m_Scriptinfo.Options[Option.PurgeDropTable])
			{
				// Without lower casing a plain DROP is emitted; with it, the drop is wrapped in an
				// existence check.
				if (!ScriptInfo.Options[Option.IncludeIfExistsCheckingOnDrop])
				{
					return new List<string>()
					{
						"DROP " + ObjectModel.SchemaObjectExtensions.GetObjectTypeName(m_Object) + " " + fqn + " PURGE"
					};
				}

				return new List<string>()
				{
					StringUtils.GetIfExistsCheckScriptOnDrop(objType, fqn + " PURGE", Difference.ObjectInTarget.Name,
															Difference.ObjectInTarget.Schema)
				};
			}

			if (!ScriptInfo.Options[Option.IncludeIfExistsCheckingOnDrop])
			{
				return new List<string>()
				{
					"DROP "
					+ objType
					+ " "
					+ fqn
				};
			}

			return new List<string>()
				{
					StringUtils.GetIfExistsCheckScriptOnDrop(objType, fqn, Difference.ObjectInTarget.Name,
															Difference.ObjectInTarget.Schema)
				};
		}
	}
}
