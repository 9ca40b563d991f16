/*
 * Models dropping a database user as a data-definition statement tagged SqlUser, with the user
 * object as its only item and the SQL text produced by the visitor.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	internal class DropUserStatement : DeploymentScriptStatementBase<User>
	{
		public User User { get { return Item1; }}

		public DropUserStatement(User user, Options? options = null)
			: base (user, BatchType.DataDefinition, ObjectType.SqlUser, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropUserStatement);
		}
	}
}
