namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a DML trigger; whether the target copy is encrypted is part of equality.
	/// </summary>
	internal class CreateTriggerStatement : DeploymentScriptStatementBase<Trigger, bool>
	{
		public CreateTriggerStatement(Trigger trigger, bool targetIsEncrypted, Options? options = null)
			: base(trigger, targetIsEncrypted, BatchType.DataDefinition, ObjectType.Trigger, options)
		{}

		public Trigger Trigger { get { return Item1; } }
		public bool TargetIsEncrypted { get { return Item2; } }

		/// <summary>
		/// As for CreateViewStatement: the trigger's own QUOTED_IDENTIFIER and ANSI_NULLS settings.
		/// </summary>
		public override SqlSetOptions RequiredSqlSetOptions
		{
			get
			{
				var setOptions = new SqlSetOptions();
				setOptions[SqlSetOption.QUOTED_IDENTIFIER] = Trigger.QuotedIdentifierOn;
				setOptions[SqlSetOption.ANSI_NULLS] = Trigger.AnsiNullsOn;
				return setOptions;
			}
		}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateTriggerStatement);
		}
	}
}
