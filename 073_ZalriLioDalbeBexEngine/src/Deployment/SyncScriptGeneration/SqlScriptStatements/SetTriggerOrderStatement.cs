
/*
 * Models setting a trigger's order for one statement type. It holds the trigger and passes the
 * order and statement type through unchanged as strings.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class SetTriggerOrderStatement : DeploymentScriptStatementBase<Trigger, string, string>
	{
		public Trigger Trigger { get { return Item1; } }
		public string Order { get { return Item2; } }
		public string StatementType { get { return Item3; } }

		/// <summary>
		/// options has no default value, so callers must always supply it.
		/// </summary>
		public SetTriggerOrderStatement(Trigger trigger, string order, string statementType, Options? options) : base(trigger, order, statementType, BatchType.DataDefinition, ObjectType.View, options)
		{}

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as SetTriggerOrderStatement);
		}
	}
}
