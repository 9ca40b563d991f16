/*
 * Models writing one extended property as a data-definition statement tagged ExtendedProperty,
 * with the property object as its only item and the visitor building the SQL.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class UpdateExtendedPropertyStatement : DeploymentScriptStatementBase<ExtendedProperty>
	{
		public ExtendedProperty ExtendedProperty { get { return Item1; } }

		public UpdateExtendedPropertyStatement(ExtendedProperty extendedProperty, Options? options = null)
			: base(extendedProperty, BatchType.DataDefinition, ObjectType.ExtendedProperty, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as UpdateExtendedPropertyStatement);
		}
	}
}
