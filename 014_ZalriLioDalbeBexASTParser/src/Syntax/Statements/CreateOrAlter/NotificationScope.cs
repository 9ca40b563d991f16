namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
	#region NotificationScope
	/// <summary>
	/// Parsed version of "FOR (QUEUE_MESSAGE|SERVER|DATABASE)"
	/// </summary>
	public enum NotificationScope
	{
		/// <summary>
		/// Unknown is zero, so an unset field is not Queue, the default scope, which has the value
		/// 3.
		/// </summary>
		Unknown,
		/// <summary>
		/// This is what's in EVENT NOTIFICATION ON QUEUE query notification option
		/// </summary>
		Server,
		Database,
		/// <summary>
		/// This is default
		/// </summary>
		Queue
	}
	#endregion
}
