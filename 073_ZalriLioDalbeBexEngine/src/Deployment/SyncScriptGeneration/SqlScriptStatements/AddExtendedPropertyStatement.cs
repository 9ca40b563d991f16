namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Adds an extended property.
	/// </summary>
	internal class AddExtendedPropertyStatement : DeploymentScriptStatementBase<ExtendedProperty>
	{
		public AddExtendedPropertyStatement(ExtendedProperty extendedProperty, Options? options = null)
			: base(extendedProperty, BatchType.DataDefinition, ObjectType.ExtendedProperty, options)
		{}

		public ExtendedProperty ExtendedProperty { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AddExtendedPropertyStatement);
		}
	}
}
