using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.DataGeneration.GenerationReports
{
    /// <summary>
    /// Reason that a table finished generation
    /// </summary>
    public class CompletionReason
    {
        /// <summary>
        /// Chains to the two-argument constructor with an empty list, so Columns is never null on
        /// this path. The assignment that follows repeats what the chained constructor already did.
        /// </summary>
        public CompletionReason(TerminationEvent terminationEvent)
            : this(terminationEvent, new List<string>())
        {
            TerminationEvent = terminationEvent;
        }

        public CompletionReason(TerminationEvent terminationEvent, IList<string> columns)
        {
            TerminationEvent = terminationEvent;
            Columns = columns;
        }

        /// <summary>
        /// The reason that this table stopped
        /// </summary>
        public TerminationEvent TerminationEvent { get; private set; }

        /// <summary>
        /// columns that were relevant to this termination (i.e the columns that the map ran out of values for)
        /// </summary>
        public IList<string> Columns { get; private set; }
    }
}
