/*
 * Models renaming an object from an old name string to a new one and keeps the old object as well.
 * The names are passed in directly instead of being read from the objects.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// String and string are the same type: Item2 holds the old name and Item3 the new one.
	/// </summary>
	class RenameWithoutExistenceCheckStatement : DeploymentScriptStatementBase<IDatabaseObject, String, string>
	{
		public IDatabaseObject OldDatabaseObject { get { return Item1; } }
		public string OldName { get { return Item2; } }
		public string NewName { get { return Item3; } }

		public RenameWithoutExistenceCheckStatement(IDatabaseObject oldDatabaseObject, string oldName, string newName, ObjectType objectType, Options? options = null)
			: base(oldDatabaseObject, oldName, newName, BatchType.DataDefinition, objectType, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as RenameWithoutExistenceCheckStatement);
		}
	}
}
