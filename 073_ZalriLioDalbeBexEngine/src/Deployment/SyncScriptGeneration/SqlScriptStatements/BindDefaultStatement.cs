namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Binds a default to a column or type (sp_bindefault); FutureOnly leaves existing columns of the type alone.
	/// </summary>
	internal class BindDefaultStatement : DeploymentScriptStatementBase<string, string, bool>
	{
		public BindDefaultStatement(string defaultName, string objectName, bool futureOnly)
			: base(defaultName, objectName, futureOnly, BatchType.DataDefinition, ObjectType.Default)
		{}

		public string DefaultName { get { return Item1; } }
		public string ObjectName { get { return Item2; } }
		public bool FutureOnly { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as BindDefaultStatement);
		}
	}
}
