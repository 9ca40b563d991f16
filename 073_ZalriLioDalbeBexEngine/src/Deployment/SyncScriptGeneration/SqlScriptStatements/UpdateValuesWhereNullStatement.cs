/*
 * Carries a table name and a field's fully qualified name, both as strings, for an update of rows
 * where that field is null. The generator's SqlFor overload for this type writes the SQL.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class UpdateValuesWhereNullStatement : DeploymentScriptStatementBase<string, string>
	{

		public UpdateValuesWhereNullStatement(string tableName, string fieldFullyQualifiedName) : base(tableName, fieldFullyQualifiedName, BatchType.DataDefinition, ObjectType.Table)
		{}

		public string TableName { get { return Item1; } }
		public string FieldQualifiedName { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as UpdateValuesWhereNullStatement);
		}
	}
}
