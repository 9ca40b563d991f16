using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Rebuilds all partitions of a table with the given data compression settings.
	/// </summary>
	internal class AlterTableRebuildPartitionStatement : DeploymentScriptStatementBase<string, bool, DataCompressionPartitions>
	{
		public AlterTableRebuildPartitionStatement(string tableName, bool isPartitioned, DataCompressionPartitions dataCompressionPartitions, Options? options = null)
			: base(tableName, isPartitioned, dataCompressionPartitions, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public string TableName { get { return Item1; } }
		public bool IsPartitioned { get { return Item2; } }
		public DataCompressionPartitions DataCompressionPartitions { get { return Item3; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableRebuildPartitionStatement);
		}
	}
}
