
/*
 * Carries a view and an encrypted-target flag for a data-definition create, and states which SET
 * options must hold when the script runs it.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class CreateViewStatement : DeploymentScriptStatementBase<View, bool>
	{
		public View View { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		public CreateViewStatement(View view, bool targetIsEncrypted, Options? options = null)
			: base (view, targetIsEncrypted, BatchType.DataDefinition, ObjectType.View, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override SqlSetOptions RequiredSqlSetOptions
		{
			get
			{ 
				// A new set is built on each call from the view's own saved settings; for example,
				// a view with QuotedIdentifierOn true and AnsiNullsOn false asks for
				// QUOTED_IDENTIFIER on and ANSI_NULLS off.
				var setOptions = new SqlSetOptions();
				setOptions[SqlSetOption.QUOTED_IDENTIFIER] = View.QuotedIdentifierOn;
				setOptions[SqlSetOption.ANSI_NULLS] = View.AnsiNullsOn;
				return setOptions;
			}
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateViewStatement);
		}

	}
}
