namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates an event notification.
	/// </summary>
	internal class CreateEventNotificationStatement : DeploymentScriptStatementBase<EventNotification>
	{
		public CreateEventNotificationStatement(EventNotification eventNotification, Options? options = null)
			: base(eventNotification, BatchType.DataDefinition, ObjectType.EventNotification, options)
		{}

		public EventNotification EventNotification { get { return Item1; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as CreateEventNotificationStatement);
		}
	}
}
