namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a function; whether the target copy is encrypted is part of equality.
	/// </summary>
	internal class CreateFunctionStatement : DeploymentScriptStatementBase<Function, bool>
	{
		public CreateFunctionStatement(Function function, bool targetIsEncrypted, Options? options = null)
			: base(function, targetIsEncrypted, BatchType.DataDefinition, ObjectType.Function, options)
		{}

		public Function Function { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateFunctionStatement);
		}
	}
}
