/*
 * Event data for a semantic predicate, extending GuessingEventArgs with the predicate's condition
 * number and boolean result. setValues fills the inherited type and guessing values first, then
 * these two. ToString prints condition, result and guessing.
 */
namespace antlr.debug
{
    public class SemanticPredicateEventArgs : GuessingEventArgs
    {
        /// <summary>
        /// Named type codes; this class passes type only to the base class and never checks it
        /// against them.
        /// </summary>
        public const int VALIDATING = 0;
        public const int PREDICTING = 1;
        private int condition;
        private bool result;

        public SemanticPredicateEventArgs()
        {
        }

        public SemanticPredicateEventArgs(int type) : base(type)
        {
        }

        public virtual int Condition
        {
            get
            {
                return this.condition;
            }
            set
            {
                this.condition = value;
            }
        }

        public virtual bool Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }

        /// <summary>
        /// Internal, so only code in the same assembly can refill an existing instance this way.
        /// </summary>
        internal void setValues(int type, int condition, bool result, int guessing)
        {
            base.setValues(type, guessing);
            this.Condition = condition;
            this.Result = result;
        }

        public override string ToString()
        {
            return "SemanticPredicateEvent [" + this.Condition + "," + this.Result + "," + this.Guessing + "]";
        }
    }
}
