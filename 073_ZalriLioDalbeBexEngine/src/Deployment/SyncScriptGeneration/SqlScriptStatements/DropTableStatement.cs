
/*
 * Models dropping a table and keeps both its fully qualified name and the table object for the SQL
 * generator.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class DropTableStatement : DeploymentScriptStatementBase<string, Table>
	{
		public string TableName { get { return Item1; } }
		public Table Table { get { return Item2; } }

		/// <summary>
		/// The constructor reads the table's name at once, so table must not be null.
		/// </summary>
		public DropTableStatement(Table table, Options? options = null)
			: base (table.FullyQualifiedName, table, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropTableStatement);
		}
	}
}
