namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a function.
	/// </summary>
	internal class DropFunctionStatement : DeploymentScriptStatementBase<Function>
	{
		public DropFunctionStatement(Function function, Options? options = null)
			: base(function, BatchType.DataDefinition, ObjectType.Function, options)
		{}

		public Function Function { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropFunctionStatement);
		}
	}
}
