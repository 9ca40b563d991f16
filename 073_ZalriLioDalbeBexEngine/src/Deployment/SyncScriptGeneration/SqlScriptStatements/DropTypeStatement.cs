
/*
 * Models dropping a user-defined type as a data-definition statement of object type Type, with the
 * type object as its only item; the SQL text comes from the visitor's SqlFor overload for this
 * class.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	internal class DropTypeStatement : DeploymentScriptStatementBase<UserDefinedType>
	{
		public UserDefinedType UserDefinedType { get { return Item1; } }

		public DropTypeStatement(UserDefinedType userDefinedType, Options? options = null)
			: base(userDefinedType, BatchType.DataDefinition, ObjectType.Type, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropTypeStatement);
		}
	}
}
