namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops an extended property.
	/// </summary>
	internal class DropExtendedPropertyStatement : DeploymentScriptStatementBase<ExtendedProperty>
	{
		public DropExtendedPropertyStatement(ExtendedProperty extendedProperty, Options? options = null)
			: base(extendedProperty, BatchType.DataDefinition, ObjectType.ExtendedProperty, options)
		{}

		public ExtendedProperty ExtendedProperty { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropExtendedPropertyStatement);
		}
	}
}
