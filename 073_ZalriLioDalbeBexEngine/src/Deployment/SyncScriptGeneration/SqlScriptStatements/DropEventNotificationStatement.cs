namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Drops an event notification from the queue it is on.
	/// </summary>
	internal class DropEventNotificationStatement : DeploymentScriptStatementBase<EventNotification>
	{
		public DropEventNotificationStatement(EventNotification eventNotification, Options? options = null)
			: base(eventNotification, BatchType.DataDefinition, ObjectType.EventNotification, options)
		{}

		public EventNotification EventNotification { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as DropEventNotificationStatement);
		}
	}
}
