/*
 * Models turning identity insert on or off for a table given by its fully qualified name, as a
 * session-control batch with object type Unknown.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class SetIdentityInsertStatement : DeploymentScriptStatementBase<string, bool>
	{
		public string TableFullyQualifiedName { get { return Item1; } }
		public bool IdentityInsertEnabled { get { return Item2; } }

		/// <summary>
		/// options has no default value here, so every caller must pass it, even when it passes
		/// null.
		/// </summary>
		public SetIdentityInsertStatement(string tableFullyQualifiedName, bool identityInsertEnabled, Options? options) : base(tableFullyQualifiedName, identityInsertEnabled, BatchType.SessionControl, ObjectType.Unknown, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as SetIdentityInsertStatement);
		}
	}
}
