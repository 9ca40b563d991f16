namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Raw SQL text made by the object itself; the generator is bypassed and the text is written
	/// as it is. Equality compares the text.
	/// </summary>
	class ArbitrarySqlStatement : DeploymentScriptStatementBase<string>
	{
		public ArbitrarySqlStatement(string sql, BatchType batchType, ObjectType objectType, Options? options = null)
			: base(sql, batchType, objectType, options)
		{ }

		public string Sql { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return Item1;
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as ArbitrarySqlStatement);
		}
	}
}
