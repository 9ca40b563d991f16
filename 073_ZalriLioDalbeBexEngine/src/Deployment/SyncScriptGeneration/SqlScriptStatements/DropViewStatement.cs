
/*
 * Models dropping a view and keeps the view's fully qualified name as the first item and the view
 * itself as the second.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class DropViewStatement : DeploymentScriptStatementBase<string, View>
	{
		public string ViewName { get { return Item1; } }
		public View View { get { return Item2; } }

		/// <summary>
		/// The constructor reads the view's name at once, so view must not be null.
		/// </summary>
		public DropViewStatement(View view, Options? options = null)
			: base (view.FullyQualifiedName, view, BatchType.DataDefinition, ObjectType.Table, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropViewStatement);
		}
	}
}
