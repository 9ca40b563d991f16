namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops a CLR assembly.
	/// </summary>
	internal class DropAssemblyStatement : DeploymentScriptStatementBase<ClrAssembly>
	{
		public DropAssemblyStatement(ClrAssembly assembly, Options? options = null)
			: base(assembly, BatchType.DataDefinition, ObjectType.ClrAssembly, options)
		{}

		public ClrAssembly Assembly { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropAssemblyStatement);
		}
	}
}
