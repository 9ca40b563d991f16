namespace ZalriLio.Oracle.BatchSplitting
{
	/// <summary>
	/// A context that may open inside a state of its outer context. ReturnState is the state the
	/// outer context takes when the inner one closes; null keeps the state it was in.
	/// </summary>
	class InnerTransition
	{
		public IScriptContextStates States { get; }
		public State ReturnState { get; }

		public InnerTransition(IScriptContextStates states, State returnState = null)
		{
			States = states;
			ReturnState = returnState;
		}
	}
}
