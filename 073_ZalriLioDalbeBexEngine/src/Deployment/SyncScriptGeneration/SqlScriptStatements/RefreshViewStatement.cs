
/*
 * Models a refresh of a view as a data-definition statement on the view object, with the SQL text
 * produced by the visitor's SqlFor overload.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class RefreshViewStatement : DeploymentScriptStatementBase<View>
	{
		public RefreshViewStatement(View view, Options? options = null)
			: base(view, BatchType.DataDefinition, ObjectType.View, options)
		{}

		public View View { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as RefreshViewStatement);
		}
	}
}
