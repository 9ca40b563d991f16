/*
 * Models switching the session to a named database, as a session-control batch with no object type
 * or options.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SessionControlStatements
{
	class UseDatabaseStatement : DeploymentScriptStatementBase<string>
	{
		public UseDatabaseStatement(string databaseName)
			: base(databaseName, BatchType.SessionControl)
		{}

		public string DatabaseName { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as UseDatabaseStatement);
		}
	}
}
