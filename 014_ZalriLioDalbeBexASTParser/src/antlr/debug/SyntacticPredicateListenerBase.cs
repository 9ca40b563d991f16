/*
 * Abstract adapter giving empty virtual bodies for every listener callback, including the start,
 * success and failure of a syntactic predicate. Subclasses override only what they handle, and the
 * protected constructor means only subclasses can be created.
 */
namespace antlr.debug
{
    public abstract class SyntacticPredicateListenerBase : SyntacticPredicateListener, Listener
    {
        protected SyntacticPredicateListenerBase()
        {
        }

        public virtual void doneParsing(object source, TraceEventArgs e)
        {
        }

        public virtual void refresh()
        {
        }

        public virtual void syntacticPredicateFailed(object source, SyntacticPredicateEventArgs e)
        {
        }

        public virtual void syntacticPredicateStarted(object source, SyntacticPredicateEventArgs e)
        {
        }

        public virtual void syntacticPredicateSucceeded(object source, SyntacticPredicateEventArgs e)
        {
        }
    }
}
