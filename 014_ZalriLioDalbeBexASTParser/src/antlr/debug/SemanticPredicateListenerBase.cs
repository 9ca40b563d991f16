/*
 * No-op listener whose every method does nothing, so a subclass overrides only the callbacks it
 * needs.
 */
namespace antlr.debug
{
    public class SemanticPredicateListenerBase : SemanticPredicateListener, Listener
    {
        public virtual void doneParsing(object source, TraceEventArgs e)
        {
        }

        public virtual void refresh()
        {
        }

        public virtual void semanticPredicateEvaluated(object source, SemanticPredicateEventArgs e)
        {
        }
    }
}
