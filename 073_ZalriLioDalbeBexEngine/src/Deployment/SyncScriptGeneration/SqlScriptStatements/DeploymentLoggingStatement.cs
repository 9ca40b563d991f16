namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Writes an event to the SQL Server log saying the database was deployed to. It carries no
	/// values, so any two of these are equal.
	/// </summary>
	internal class DeploymentLoggingStatement : DeploymentScriptStatementBase
	{
		public DeploymentLoggingStatement()
			: base(BatchType.Logging, ObjectType.Unknown)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}
	}
}
