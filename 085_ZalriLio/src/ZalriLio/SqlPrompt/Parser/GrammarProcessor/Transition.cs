namespace ZalriLio.SqlPrompt.Parser.GrammarProcessor
{
    /// <summary>
    /// Represents a Transition from a State on symbol label
    /// to target state
    /// </summary>
    public class Transition<T>
    {
        /// <summary>
        /// The Symbol label
        /// </summary>
        public T Label; // Symbol for the transition     
        /// <summary>
        /// The Target state
        /// </summary>
        public int target; // Target state (index in some state list)
        /// <summary>
        /// Initializes a new instance of the <see cref="Transition&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="lab">The lab.</param>
        /// <param name="target">The target.</param>
        public Transition(T lab, int target)
        {
            // A transition stores only the target state's number, not a reference to that state,
            // so a lookup is needed to reach the state.
            this.Label = lab;
            this.target = target;
        }

        public override string ToString()
        {
            // For example, label a with target 3 prints "-a-> 3".
            return "-" + Label + "-> " + target;
        }
    }
}
