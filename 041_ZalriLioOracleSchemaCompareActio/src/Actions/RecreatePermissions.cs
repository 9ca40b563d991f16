/*
 * Action that scripts one grant for each given object privilege on the object of a difference.
 * That difference is also reported as its top-level difference.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
	public class RecreatePermissions : SingleDifferenceAction<ISchemaObjectDifference>
	{
		internal RecreatePermissions(ISchemaObjectDifference parentDifference, IEnumerable<IObjectPrivilege> privileges, SyncScriptInformation scriptinfo) : base(parentDifference, scriptinfo)
		{
			// Kept as given and enumerated on each GetSql call, so a lazy sequence is evaluated at
			// that point.
			this.m_Privileges = privileges;
		}

		internal override bool EndSpecificationWithSlash
		{
			get
			{
				return false;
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
				// Prefers the target object's name and falls back to the source object when the
				// target is null.
				return (base.Difference.ObjectInTarget ?? base.Difference.ObjectInSource).FullyQualifiedName;
			}
		}

		internal override IList<string> GetSql()
		{
			// One script per privilege, in enumeration order; no privileges gives an empty list.
			return (from privilege in this.m_Privileges
			select ObjectPrivilegeScripter.GetGrantScript(privilege, base.ScriptInfo)).ToList<string>().AsReadOnly();
		}

		private readonly IEnumerable<IObjectPrivilege> m_Privileges;
	}
}
