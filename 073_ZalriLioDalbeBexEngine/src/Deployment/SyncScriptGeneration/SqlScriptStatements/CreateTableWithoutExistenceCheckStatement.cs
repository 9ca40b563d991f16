using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates the new copy of a table being rebuilt, with no existence test: the plan has made sure it is not there.
	/// </summary>
	internal class CreateTableWithoutExistenceCheckStatement : DeploymentScriptStatementBase<Table, string, Table, Dictionary<IField, IField>>
	{
		public CreateTableWithoutExistenceCheckStatement(Table table, string rebuildPrefix, Table rebuildTargetTable, Dictionary<IField, IField> modifiedFieldTargets, Options? options = null)
			: base(table, rebuildPrefix, rebuildTargetTable, modifiedFieldTargets, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public Table Table { get { return Item1; } }
		public string RebuildPrefix { get { return Item2; } }
		public Table RebuildTargetTable { get { return Item3; } }
		public Dictionary<IField, IField> ModifiedFieldTargets { get { return Item4; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateTableWithoutExistenceCheckStatement);
		}
	}
}
