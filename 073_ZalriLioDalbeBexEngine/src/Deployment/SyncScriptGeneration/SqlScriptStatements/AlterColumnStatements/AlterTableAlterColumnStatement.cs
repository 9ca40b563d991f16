namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.AlterColumnStatements
{
	/// <summary>
	/// Alters a column's definition; TargetNullability, when set, overrides the column's own nullability.
	/// </summary>
	internal class AlterTableAlterColumnStatement : DeploymentScriptStatementBase<Field, bool?>
	{
		public AlterTableAlterColumnStatement(Field field, bool? targetNullability, Options? options = null)
			: base(field, targetNullability, BatchType.DataDefinition, ObjectType.Column, options)
		{}

		public Field Field { get { return Item1; } }
		public bool? TargetNullability { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterTableAlterColumnStatement);
		}
	}
}
