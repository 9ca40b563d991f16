namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Turns on Stretch (remote data archive) for a table with the given migration state.
	/// </summary>
	internal class AlterTableEnableRemoteDataArchiveStatement : DeploymentScriptStatementBase<string, RemoteDataArchiveState>
	{
		public AlterTableEnableRemoteDataArchiveStatement(string tableName, RemoteDataArchiveState remoteDataArchiveState)
			: base(tableName, remoteDataArchiveState, BatchType.DataDefinition, ObjectType.Table)
		{}

		public string TableName { get { return Item1; } }
		public RemoteDataArchiveState RemoteDataArchiveState { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableEnableRemoteDataArchiveStatement);
		}
	}
}
