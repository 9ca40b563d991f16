/*
 * Declares only the handler delegate for syntactic predicate events.
 */
namespace antlr.debug
{
	public delegate void SyntacticPredicateEventHandler(object sender, antlr.debug.SyntacticPredicateEventArgs e);
}
