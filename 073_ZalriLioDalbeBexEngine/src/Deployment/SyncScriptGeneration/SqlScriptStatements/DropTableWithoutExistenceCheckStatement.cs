/*
 * Models dropping a table known only by its fully qualified name. It takes no options argument and
 * no table object, only the name string, and is tagged as a data-definition batch.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	internal class DropTableWithoutExistenceCheckStatement : DeploymentScriptStatementBase<string>
	{
		public string TableName { get { return Item1; } }

		public DropTableWithoutExistenceCheckStatement(string fullyQualifiedName) : base(fullyQualifiedName, BatchType.DataDefinition, ObjectType.Table)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropTableWithoutExistenceCheckStatement);
		}
	}
}
