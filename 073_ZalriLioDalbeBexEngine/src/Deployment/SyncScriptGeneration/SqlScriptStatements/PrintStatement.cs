/*
 * Models a message to print in the script, tagged as a logging batch and built with no object type
 * or options.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class PrintStatement : DeploymentScriptStatementBase<string>
	{
		public PrintStatement(string message) : base(message, BatchType.Logging) {}

		public string Message { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as PrintStatement);
		}
	}
}
