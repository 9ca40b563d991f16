/*
 * Describes a change of owner for a database object as a data-definition statement that keeps the
 * object before and after the change, under a caller-chosen object type.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class ChangeOwnerStatement : DeploymentScriptStatementBase<IDatabaseObject, IDatabaseObject>
	{
		public IDatabaseObject OldDatabaseObject { get { return Item1; } }
		public IDatabaseObject NewDatabaseObject { get { return Item2; } }

		public ChangeOwnerStatement(IDatabaseObject oldDatabaseObject, IDatabaseObject newDatabaseObject, ObjectType objectType, Options? options = null)
			: base(oldDatabaseObject, newDatabaseObject, BatchType.DataDefinition, objectType, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			// Passing this picks, at compile time, the SqlFor overload that takes a
			// ChangeOwnerStatement.
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			// The as cast turns any other statement type into null before EqualsImpl sees it.
			return EqualsImpl(other as ChangeOwnerStatement);
		}

	}
}
