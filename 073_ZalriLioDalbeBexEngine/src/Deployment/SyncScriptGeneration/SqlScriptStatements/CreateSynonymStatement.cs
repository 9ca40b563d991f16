namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a synonym.
	/// </summary>
	internal class CreateSynonymStatement : DeploymentScriptStatementBase<Synonym>
	{
		public CreateSynonymStatement(Synonym synonym, Options? options = null)
			: base(synonym, BatchType.DataDefinition, ObjectType.Synonym, options)
		{}

		public Synonym Synonym { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateSynonymStatement);
		}
	}
}
