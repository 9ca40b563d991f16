/*
 * Event data for a syntactic predicate, adding nothing to GuessingEventArgs except a ToString that
 * prints the guessing value.
 */
namespace antlr.debug
{
    public class SyntacticPredicateEventArgs : GuessingEventArgs
    {
        public SyntacticPredicateEventArgs()
        {
        }

        public SyntacticPredicateEventArgs(int type) : base(type)
        {
        }

        public override string ToString()
        {
            return "SyntacticPredicateEvent [" + this.Guessing + "]";
        }
    }
}
