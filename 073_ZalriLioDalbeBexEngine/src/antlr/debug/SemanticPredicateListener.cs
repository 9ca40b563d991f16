/*
 * Delegate, and a listener extending Listener, for reporting each evaluated semantic predicate
 * with its event data.
 */
namespace antlr.debug
{
	public delegate void SemanticPredicateEventHandler(object sender, antlr.debug.SemanticPredicateEventArgs e);
	public interface SemanticPredicateListener : Listener
	{
		void semanticPredicateEvaluated(object source, antlr.debug.SemanticPredicateEventArgs e);
	}
}
