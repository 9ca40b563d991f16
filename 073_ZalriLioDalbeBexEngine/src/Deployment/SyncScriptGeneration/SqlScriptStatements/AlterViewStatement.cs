namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Alters a view. Whether the target is encrypted is part of equality.
	/// </summary>
	internal class AlterViewStatement : DeploymentScriptStatementBase<View, bool>
	{
		public AlterViewStatement(View view, bool targetIsEncrypted, Options? options = null)
			: base(view, targetIsEncrypted, BatchType.DataDefinition, ObjectType.View, options)
		{}

		public View View { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		/// <summary>
		/// As for CreateViewStatement: the view's own QUOTED_IDENTIFIER and ANSI_NULLS settings.
		/// </summary>
		public override SqlSetOptions RequiredSqlSetOptions
		{
			get
			{
				var setOptions = new SqlSetOptions();
				setOptions[SqlSetOption.QUOTED_IDENTIFIER] = View.QuotedIdentifierOn;
				setOptions[SqlSetOption.ANSI_NULLS] = View.AnsiNullsOn;
				return setOptions;
			}
		}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as AlterViewStatement);
		}
	}
}
