/*
 * Action that recompiles one schema object. It uses an ALTER ... COMPILE statement, or, when the
 * object is PL/SQL and has CCFlags, the statement PLSQLScripter builds for those flags.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ActionGenerators
{
	internal class CompileObjectAction : SingleDifferenceAction<ISchemaObjectDifference>
	{
		public CompileObjectAction(ISchemaObjectDifference schemaObjectDifference, SyncScriptInformation scriptInfo) : base(schemaObjectDifference, scriptInfo)
		{
		}

		public override ISchemaObjectDifference TopLevelDifference
		{
			get
			{
				return base.Difference;
			}
		}

		public override ActionType ActionType
		{
			get
			{
				return ActionType.Compile;
			}
		}

		internal override string ActionIdentifier
		{
			get
			{
				// Names the target object unless the difference exists only in the source.
				if (base.Difference.ComparisonStatus != ComparisonStatus.OnlyInSource)
				{
					return base.Difference.ObjectInTarget.FullyQualifiedName;
				}
				return base.Difference.ObjectInSource.FullyQualifiedName;
			}
		}

		internal override IList<string> GetSql()
		{
			// The type name comes from the target object when present, else from the source. A
			// name containing BODY, such as PACKAGE BODY, has that word removed, and the statement
			// then ends with COMPILE BODY instead. The match is case-sensitive.
			string objectTypeName = ObjectModel.SchemaObjectExtensions.GetObjectTypeName(base.Difference.ObjectInTarget ?? base.Difference.ObjectInSource);
			bool isBody = objectTypeName.Contains("BODY");
			if (isBody)
			{
				objectTypeName = objectTypeName.Replace("BODY", string.Empty);
			}
			// Picks the object to compile by status, the same rule ActionIdentifier uses.
			ISchemaObject schemaObject = (!(base.Difference.ComparisonStatus == ComparisonStatus.OnlyInSource)) ? base.Difference.ObjectInTarget : base.Difference.ObjectInSource;
			IPLSQLObject iplsqlobject = schemaObject as IPLSQLObject;
			// An object that is not an IPLSQLObject, or whose CCFlags are null or empty, takes the
			// plain ALTER path.
			bool hasCCFlags = iplsqlobject != null && !string.IsNullOrEmpty(iplsqlobject.CCFlags);
			List<string> result;
			if (hasCCFlags)
			{
				result = new List<string>
				{
					PLSQLScripter.GetAlterCCFlagsStatement(iplsqlobject, base.ScriptInfo)
				};
			}
			else
			{
				result = new List<string>
				{
					"ALTER " + objectTypeName + " " + base.ScriptInfo.GetMappedFQN(schemaObject) + " COMPILE" + (isBody ? " BODY" : string.Empty) + ";"
				};
			}
			return result;
		}
	}
}
