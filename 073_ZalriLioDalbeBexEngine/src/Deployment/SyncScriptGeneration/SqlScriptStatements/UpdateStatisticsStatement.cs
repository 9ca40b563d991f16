/*
 * Models updating statistics on a table named by a string, as a data-definition statement with no
 * options argument.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	internal class UpdateStatisticsStatement : DeploymentScriptStatementBase<string>
	{
		public string TableName { get { return Item1; }}

		public UpdateStatisticsStatement(string tableName) : base (tableName, BatchType.DataDefinition, ObjectType.Table)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as UpdateStatisticsStatement);
		}
	}
}
