namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// What a context did with the current token: the kind of change, the inner context it opened
	/// (for EnteredInnerContext), and whether the token belongs to the statement text.
	/// </summary>
	class ScriptContextUpdate
	{
		public StateChange Change { get; }
		public IScriptContext InnerContext { get; }
		public bool IncludeToken { get; }

		public ScriptContextUpdate(StateChange change, IScriptContext innerContext = null, bool includeToken = true)
		{
			Change = change;
			InnerContext = innerContext;
			IncludeToken = includeToken;
		}

		public static readonly ScriptContextUpdate NoChange = new ScriptContextUpdate(StateChange.None);
	}
}
